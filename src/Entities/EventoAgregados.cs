namespace Dorrelor.Actividades.Shared.Entities;

/// <summary>
/// The extras a salón can offer, as flags.
/// </summary>
[Flags]
public enum EventoAgregados
{
    Sonido = 1,
    Audio = 1 << 1,
    Aireacondicionado = 1 << 2,
    servbanio = 1 << 3,
    Parqueo = 1 << 4,
    Mobiliario = 1 << 5,
    Personal = 1 << 6,
    Iluminacion = 1 << 7,
    Video = 1 << 8,
    Fotografia = 1 << 9,
    Multimedia = 1 << 10,
    InsumosCafe = 1 << 11,
    CafeteraAgua = 1 << 12,
    Panaderia = 1 << 13
}
