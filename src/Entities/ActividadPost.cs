/*
 * Carries one request as flat values: chosen enum members travel as ints, with extras and weekdays
 * summed as flags, and picked inventory goes as DetalleActividadPost items.
 */
namespace Dorrelor.Actividades.Shared.Entities;

/// <summary>
/// The activity request the form posts to Actividad.
/// </summary>
public class ActividadPost
{
    public int IdEmpresa { get; set; }
    public int State { get; set; }
    public DateTime? Fecha { get; set; }
    public bool Recurrente { get; set; }
    public string? Referencia { get; set; }
    public int Responsable { get; set; }
    public int ResponsableInsumos { get; set; }
    public int IdSede { get; set; }
    public int IdSalon { get; set; }
    public int EleccionActividad { get; set; }
    public DateTime InicioEvento { get; set; }
    public DateTime FinEvento { get; set; }
    public int NumeroAdultos { get; set; }
    public int NumeroJovenes { get; set; }
    public int NumeroNinos { get; set; }
    /// <summary>
    /// Sum of weekday flags, e.g. Lunes 1 and Miercoles 4 give 5.
    /// </summary>
    public int NombreDiasSemana { get; set; }
    public DateTime? FinalizarRepeticion { get; set; }
    /// <summary>
    /// Sum of ticked extras, e.g. Sonido 1 plus Mobiliario 32 gives 33.
    /// </summary>
    public int EventoAgregados { get; set; }
    public string NombreActividad { get; set; } = string.Empty;
    public string ACN { get; set; } = string.Empty;
    public string? PDF { get; set; }
    /// <summary>
    /// Set when the Prereserva box is ticked, with PersonaPreReserva naming who asked.
    /// </summary>
    public bool IsReserva { get; set; }
    public string? PersonaPreReserva { get; set; }
    public int IdCliente { get; set; }
    public int IdUsuario { get; set; }
    public int? IdMontaje { get; set; }
    public List<DetalleActividadPost>? DetalleActividad { get; set; }
}
