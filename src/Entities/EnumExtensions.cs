/*
 * Turns a nullable flag value into a Spanish label: listed members get accented or longer text,
 * other members their own name, and null an empty string.
 */
namespace Dorrelor.Actividades.Shared.Entities;

/// <summary>
/// The labels the form shows beside the extras' and weekdays' checkboxes.
/// </summary>
public static class EnumExtensions
{
    /// <summary>
    /// A combined value such as Sonido | Parqueo matches no arm and falls to ToString, which gives
    /// "Sonido, Parqueo".
    /// </summary>
    public static string ToName(this EventoAgregados? value) => value switch
    {
        EventoAgregados.Audio => "Grabación Audio",
        EventoAgregados.Aireacondicionado => "Aire acondicionado",
        EventoAgregados.servbanio => "Servicio sanitario",
        EventoAgregados.Iluminacion => "Iluminación",
        EventoAgregados.Video => "Grabación Video",
        EventoAgregados.Fotografia => "Fotografía",
        EventoAgregados.Multimedia => "Material Multimedia",
        EventoAgregados.InsumosCafe => "Insumos para cafe",
        EventoAgregados.CafeteraAgua => "Cafetera con agua",
        _ => value?.ToString() ?? string.Empty
    };

    /// <summary>
    /// Only the two days with accents differ from their member names; Lunes stays "Lunes".
    /// </summary>
    public static string ToName(this nombreDiasSemana? value) => value switch
    {
        nombreDiasSemana.Miercoles => "Miércoles",
        nombreDiasSemana.Sabado => "Sábado",
        _ => value?.ToString() ?? string.Empty
    };
}
