/*
 * Describes one level of a data-bound menu. It names the list view that feeds the level and the
 * columns that supply each item's name, value, icons, notification, expand state and link to the
 * parent level. The next deeper level is chained through SubBindingMenuBaseLevelInfo.
 */
namespace Forguncy.CustomMenu
{
    public class BindingMenuBaseLevelInfo : System.ICloneable
    {
        public string LevelName { get; set; }
        public string ListViewName { get; set; }
        public string NameColumn { get; set; }
        public string ValueColumn { get; set; }
        public string IconColumn { get; set; }
        public string SelectedIconColumn { get; set; }
        public string NotificationInfoColumn { get; set; }
        public string IsExpandColumn { get; set; }
        public string MasterListViewReletedColumn { get; set; }

        /// <summary>
        /// Next deeper level, or null at the bottom; the length of this chain is the menu's level
        /// count in binding mode.
        /// </summary>
        public BindingMenuBaseLevelInfo SubBindingMenuBaseLevelInfo { get; set; }

        /// <summary>
        /// Deep copy: the whole sub-level chain is cloned recursively, so editing the copy never
        /// changes the original chain. String columns are shared, which is harmless because strings
        /// are immutable.
        /// </summary>
        public object Clone()
        {
            return new BindingMenuBaseLevelInfo
            {
                LevelName = LevelName,
                ListViewName = ListViewName,
                NameColumn = NameColumn,
                ValueColumn = ValueColumn,
                IconColumn = IconColumn,
                SelectedIconColumn = SelectedIconColumn,
                NotificationInfoColumn = NotificationInfoColumn,
                IsExpandColumn = IsExpandColumn,
                MasterListViewReletedColumn = MasterListViewReletedColumn,
                SubBindingMenuBaseLevelInfo = SubBindingMenuBaseLevelInfo?.Clone() as BindingMenuBaseLevelInfo
            };
        }
    }
}
