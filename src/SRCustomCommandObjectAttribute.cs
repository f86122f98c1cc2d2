/*
 * Command object attribute that localizes InitParamValues on read; the setter stores the key.
 */
using GrapeCity.Forguncy.Commands;

namespace Forguncy.CustomMenu;

public class SRCustomCommandObjectAttribute : CustomCommandObjectAttribute
{
    public override string InitParamValues { get => MenuResourceHelper.GetString(base.InitParamValues); set => base.InitParamValues = value; }
}
