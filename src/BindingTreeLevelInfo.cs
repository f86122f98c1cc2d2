/*
 * Describes one level of a data-bound tree and, through SubBindingTreeLevelInfo, every level
 * beneath it, so a tree of N levels is a chain of N linked objects. Each public operation walks
 * that chain recursively. Clone copies it, GetTableInfo and GetFormulaReferObjects collect what
 * each level references, and the two Rename methods push table or column renames down to every
 * level. QueryCondition and SortCondition are opaque objects. The chain acts on them only through
 * ICloneable, IReferenceTable or IReferenceFormula when they implement those interfaces, and
 * otherwise leaves them alone.
 */
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Forguncy.CustomMenu
{
    public class BindingTreeLevelInfo : ICloneable
    {
        public string TableName { get; set; }
        public string ValueColumn { get; set; }
        public string NameColumn { get; set; }

        /// <summary>
        /// 层级名
        /// </summary>
        public string LevelName { get; set; }

        public string MasterTableReletedColumn { get; set; } //动态层级模式时，主表相关列名(二叉树模式只有master表才可以进行一对多关联)

        /// <summary>
        /// Held as object, so it is cloned, table-checked or renamed only when it implements
        /// ICloneable or IReferenceTable; any other value passes through unchanged.
        /// </summary>
        public object QueryCondition { get; set; }

        /// <summary>
        /// Treated the same way as QueryCondition: acted on only through ICloneable or
        /// IReferenceTable, otherwise passed through as is.
        /// </summary>
        public object SortCondition { get; set; }

        /// <summary>
        /// Next level down; null marks the deepest level and ends every recursive walk in this
        /// class.
        /// </summary>
        public BindingTreeLevelInfo SubBindingTreeLevelInfo { get; set; }
        public object Clone()
        {
            // Builds a deep copy of the chain: the sub-level is cloned recursively, so the copy
            // shares no level objects with the original.
            BindingTreeLevelInfo bindingTreeLevelInfo = new BindingTreeLevelInfo()
            {
                LevelName = this.LevelName,
                TableName = this.TableName,
                ValueColumn = this.ValueColumn,
                NameColumn = this.NameColumn,
                MasterTableReletedColumn = this.MasterTableReletedColumn,
                SubBindingTreeLevelInfo = this.SubBindingTreeLevelInfo == null ? null : this.SubBindingTreeLevelInfo.Clone() as BindingTreeLevelInfo,
            };

            // A condition that can copy itself is cloned; anything else is shared by reference
            // between the original and the copy.
            if (QueryCondition is ICloneable)
            {
                bindingTreeLevelInfo.QueryCondition = (this.QueryCondition as ICloneable).Clone();
            }
            else
            {
                bindingTreeLevelInfo.QueryCondition = QueryCondition;
            }

            if (SortCondition is ICloneable)
            {
                bindingTreeLevelInfo.SortCondition = (this.SortCondition as ICloneable).Clone();
            }
            else
            {
                bindingTreeLevelInfo.SortCondition = SortCondition;
            }

            return bindingTreeLevelInfo;
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (this == obj)
            {
                return true;
            }

            BindingTreeLevelInfo info = obj as BindingTreeLevelInfo;

            if (info == null)
            {
                return false;
            }

            // Strings compare by value, but the two conditions and the sub-level are compared with
            // == on references, so they match only when both sides hold the same instance or both
            // are null.
            return info.LevelName == LevelName &&
                   info.TableName == TableName &&
                   info.NameColumn == NameColumn &&
                   info.ValueColumn == ValueColumn &&
                   info.MasterTableReletedColumn == MasterTableReletedColumn &&
                   info.QueryCondition == QueryCondition &&
                   info.SortCondition == SortCondition &&
                   info.SubBindingTreeLevelInfo == SubBindingTreeLevelInfo;
        }

        public override int GetHashCode()
        {
            // Starts at zero and XORs in the hash of each member that is set; null or empty
            // strings and null objects add nothing, so an unset string and an empty one hash the
            // same.
            int hashCode = 0;
            if (!string.IsNullOrEmpty(LevelName))
            {
                hashCode = LevelName.GetHashCode();
            }

            if (!string.IsNullOrEmpty(TableName))
            {
                hashCode ^= TableName.GetHashCode();
            }

            if (!string.IsNullOrEmpty(NameColumn))
            {
                hashCode ^= NameColumn.GetHashCode();
            }
            if (!string.IsNullOrEmpty(ValueColumn))
            {
                hashCode ^= ValueColumn.GetHashCode();
            }
            if (!string.IsNullOrEmpty(MasterTableReletedColumn))
            {
                hashCode ^= MasterTableReletedColumn.GetHashCode();
            }
            if (QueryCondition != null)
            {
                hashCode ^= QueryCondition.GetHashCode();
            }
            if (SortCondition != null)
            {
                hashCode ^= SortCondition.GetHashCode();
            }
            if (SubBindingTreeLevelInfo != null)
            {
                hashCode ^= SubBindingTreeLevelInfo.GetHashCode();
            }
            return hashCode;

        }

        public IEnumerable<LocatedObject<TableCheckInfo>> GetTableInfo(LocationIndicator location, bool appendLevelName)
        {

            // Collects one entry for this level, then the entries of the whole sub-chain, then
            // whatever the two conditions report.
            List<LocatedObject<TableCheckInfo>> treeInfoList = new List<LocatedObject<TableCheckInfo>>();
            var tableCheckInfo = new TableCheckInfo(TableName);

            List<string> columns = new List<string>();

            // Distinct below removes repeats, e.g. ValueColumn and NameColumn both "ID" adds that
            // column once.
            columns.Add(ValueColumn);
            columns.Add(NameColumn);
            columns.Add(MasterTableReletedColumn);

            foreach (var columnName in columns.Distinct())
            {
                tableCheckInfo.AddColumns(columnName);
            }

            // Path under the caller's location: tree display name, then the binding-nodes editor,
            // then, when appendLevelName is set, this level's name.
            var newLocation = location.AppendProperty(Properties.Resources.TreeCellType_DisplayName).AppendProperty(Properties.Resources.TreeCellTyoe_EditBindingTreeNodes);

            if(appendLevelName)
            {
                newLocation = newLocation.AppendProperty(LevelName);
            }
            treeInfoList.Add(new LocatedObject<TableCheckInfo>(tableCheckInfo, newLocation)); //添加当前层级对应的表信息

            // The recursion passes the caller's original location, not newLocation, so each
            // level's path holds only its own level name, e.g. Tree > Nodes > Level2 rather than
            // Tree > Nodes > Level1 > Level2.
            if (SubBindingTreeLevelInfo != null)
            {
                //检查子层级对应的表信息
                treeInfoList.AddRange(SubBindingTreeLevelInfo.GetTableInfo(location, appendLevelName));
            }

            // Conditions are located under this level's path, so any table they refer to is
            // reported at the level that owns them.
            if(QueryCondition is IReferenceTable)
            {
                treeInfoList.AddRange((QueryCondition as IReferenceTable).GetTableInfo(newLocation));
            }

            if(SortCondition is IReferenceTable)
            {
                treeInfoList.AddRange((SortCondition as IReferenceTable).GetTableInfo(newLocation));
            }

            return treeInfoList;
        }
        public void RenameTableColumnName(string tableName, string oldName, string newName)
        {
            // Renames this level's own columns only when its table matches by ordinal,
            // case-sensitive comparison; the sub-level and conditions are still visited so each
            // checks its own table.
            if (TableName != null && string.Equals(TableName, tableName))
            {
                // Each field is checked on its own, so if ValueColumn and NameColumn share the old
                // name, both are renamed.
                if (oldName == ValueColumn)
                {
                    ValueColumn = newName;
                }

                if (oldName == NameColumn)
                {
                    NameColumn = newName;
                }

                if (oldName == MasterTableReletedColumn)
                {
                    MasterTableReletedColumn = newName;
                }
            }

            if (SubBindingTreeLevelInfo != null)
            {
                SubBindingTreeLevelInfo.RenameTableColumnName(tableName, oldName, newName);
            }

            if(QueryCondition is IReferenceTable)
            {
                (QueryCondition as IReferenceTable).RenameTableColumnName(tableName, oldName, newName);
            }

            if (SortCondition is IReferenceTable)
            {
                (SortCondition as IReferenceTable).RenameTableColumnName(tableName, oldName, newName);
            }
        }

        public void RenameTableName(string oldName, string newName)
        {
            // Only an exact, case-sensitive match of the old table name is replaced.
            if (TableName != null && string.Equals(TableName, oldName))
            {
                TableName = newName;
            }

            // The sub-chain and conditions are visited whether or not this level matched, because
            // any level may use the renamed table.
            if (SubBindingTreeLevelInfo != null)
            {
                SubBindingTreeLevelInfo.RenameTableName(oldName, newName);
            }

            if (QueryCondition is IReferenceTable)
            {
                (QueryCondition as IReferenceTable).RenameTableName(oldName, newName);
            }

            if (SortCondition is IReferenceTable)
            {
                (SortCondition as IReferenceTable).RenameTableName(oldName, newName);
            }
        }
        public IEnumerable<LocatedObject<object>> GetFormulaReferObjects(LocationIndicator location, bool appendLevelName)
        {
            // Unlike GetTableInfo, the tree display name is not added here; ForguncyTreeCellType
            // passes a location that already carries it.
            var newLocation = location.AppendProperty(Properties.Resources.TreeCellTyoe_EditBindingTreeNodes);
            if (appendLevelName)
            {
                newLocation = newLocation.AppendProperty(LevelName);
            }

            //用于检查QueryCondition中的公式或者其他IfomularReferObject类型的对象的引用
            if (QueryCondition is IReferenceFormula)
            {
                // Results stream lazily: nothing runs until the caller enumerates, and this
                // level's items come before those of the sub-level.
                var result = (QueryCondition as IReferenceFormula).GetFormulaReferObjects(newLocation);
                foreach (var item in result)
                {
                    yield return item;
                }
            }
            if (SubBindingTreeLevelInfo != null)
            {
                // As in GetTableInfo, the original location is passed down, so each level's path
                // ends with only its own name.
                var result = SubBindingTreeLevelInfo.GetFormulaReferObjects(location, appendLevelName);

                foreach (var item in result)
                {
                    yield return item;
                }
            }
        }
    }
}
