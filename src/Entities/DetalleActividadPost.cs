/*
 * One inventory item chosen for a request, named by its IdDetalleSede.
 */
namespace Dorrelor.Actividades.Shared.Entities;

public class DetalleActividadPost
{
    public string Observaciones { get; set; } = string.Empty;
    public int? EventoAgregados { get; set; }
    public int IdDetalleSede { get; set; }
}
