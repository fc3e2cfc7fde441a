namespace Dorrelor.Actividades.Shared.Entities;

/// <summary>
/// A booking of a salón: State 1 is confirmed, any other a pre-reservation.
/// </summary>
public class GetActividadReturn
{
    public DateTime? InicioEvento { get; set; }
    public DateTime? FinEvento { get; set; }
    public DateTime? FinRealEvento { get; set; }
    public int State { get; set; }
}
