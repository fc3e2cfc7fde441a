namespace Dorrelor.Actividades.Shared.Entities;

/// <summary>
/// The weekdays a weekly recurrence repeats on, as flags.
/// </summary>
[Flags]
public enum nombreDiasSemana
{
    Lunes = 1,
    Martes = 1 << 1,
    Miercoles = 1 << 2,
    Jueves = 1 << 3,
    Viernes = 1 << 4,
    Sabado = 1 << 5,
    Domingo = 1 << 6
}
