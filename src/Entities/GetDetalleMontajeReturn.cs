/*
 * A set-up offered for a salón; its IdDetalleMontaje is the selectable value.
 */
namespace Dorrelor.Actividades.Shared.Entities;

public class GetDetalleMontajeReturn
{
    public int IdDetalleMontaje { get; set; }
    public string Nombre { get; set; } = string.Empty;
}
