/*
 * Binding data source attribute whose Columns and ColumnsDescription getters return localized text
 * for the stored keys and keep null as null. The setters store the raw key.
 */
using GrapeCity.Forguncy.Plugin;

namespace Forguncy.CustomMenu;

class SRBindingDataSourcePropertyAttribute : BindingDataSourcePropertyAttribute
{
    public override string Columns
    {
        get => base.Columns != null ? MenuResourceHelper.GetString(base.Columns) : null;
        set => base.Columns = value;
    }
    public override string ColumnsDescription
    {
        get => base.ColumnsDescription != null ? MenuResourceHelper.GetString(base.ColumnsDescription) : null;
        set => base.ColumnsDescription = value;
    }

}
