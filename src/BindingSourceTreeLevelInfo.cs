/*
 * Describes one level of a bound tree menu. Each level has a name, a data source expected to
 * expose id, name and pid columns, and an optional nested level for children, so levels form a
 * chain.
 */
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.Plugin.Attributes;
using System.Linq;

namespace Forguncy.CustomMenu;

public class BindingSourceTreeLevelInfo : ObjectPropertyBase
{
    [ResourcesDisplayName("BindingTreeItemEditor_LevelNameLabel")]
    public string LevelName { get; set; }

    [BindingDataSourceProperty(Columns = "id|name|pid")]
    [ResourcesDisplayName("MenuItemsEditor_PropertiesSettings")]
    [DiffTypeNameIgnoreAttribute]
    public IBindingDataSource BindingDataSource { get; set; }

    [ObjectProperty]
    [ResourcesDisplayName("MenuItemsEditor_ChildNodeContextMenu")]
    public BindingSourceTreeLevelInfo SubBindingTreeLevelInfo { get; set; }

    internal object GetIdColumn()
    {
        return GetColumn("id");
    }

    internal object GetNameColumn()
    {
        return GetColumn("name");
    }

    internal object GetPIdColumn()
    {
        return GetColumn("pid");
    }

    /// <summary>
    /// Returns the RealBindingInfo of the first column whose name matches exactly, or null when no
    /// column matches. BindingDataSource must already be set.
    /// </summary>
    private object GetColumn(string column)
    {
        return BindingDataSource.Columns.FirstOrDefault(i => i.ColumnName == column)?.RealBindingInfo;
    }
}
