/*
 * Holds a tree click setting: three optional targets (ValueTo, NameTo, LevelTo) and a list of
 * commands. Besides copy, equality and emptiness checks, it reports its targets to the designer in
 * four ways: cells to force-generate, formula references with locations, searchable properties and
 * documentation entries. Each reporting method handles the three targets in the same fixed order:
 * value, name, level.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Forguncy.CellTypes;

namespace Forguncy.CustomMenu
{
    public class ClickCommandSetting : ICloneable
    {
        [DefaultValue(null)]
        public object ValueTo { get; set; }

        [DefaultValue(null)]
        public object NameTo { get; set; }

        [DefaultValue(null)]
        public object LevelTo { get; set; }

        /// <summary>
        /// Backing list, created on first read so CommandList never returns null.
        /// </summary>
        List<Command> _commandList;

       
        public List<Command> CommandList 
        {
            get
            {
                if (_commandList == null)
                {
                    _commandList = new List<Command>();
                }

                return _commandList;
            }
            // Assigning null is allowed; the next read replaces it with a new empty list.
            set 
            {
                if (_commandList != value)
                {
                    _commandList = value;
                }
            }
        }

        /// <summary>
        /// Serializers that honour the ShouldSerialize convention skip CommandList while it is
        /// empty.
        /// </summary>
        public bool ShouldSerializeCommandList()
        {
            return CommandList.Count > 0;
        }

        public object Clone()
        {
            // Copying is handed to the platform's generic clone helper.
            return PluginUtilities.CommonClone(this);
        }

        public override bool Equals(object obj)
        {
            // The targets and the command list compare by reference, so two settings holding equal
            // but separate lists are not equal.
            ClickCommandSetting setting = obj as ClickCommandSetting;

            return setting != null
                && ValueTo == setting.ValueTo
                && NameTo == setting.NameTo
                && LevelTo == setting.LevelTo
                && CommandList == setting.CommandList
                ;
        }

        public override int GetHashCode()
        {
            // A null target contributes 0; reading CommandList here creates the list if it is
            // absent, so the list part never sees null.
            return (ValueTo?.GetHashCode()??0) ^ (NameTo?.GetHashCode() ?? 0) ^ (LevelTo?.GetHashCode() ?? 0) ^ CommandList.GetHashCode();
        }

        /// <summary>
        /// True only when no target is set and no command exists; ForguncyTreeCellType uses this to
        /// skip serializing an untouched setting.
        /// </summary>
        public bool IsEmpty()
        {
            return ValueTo == null
                   && NameTo == null
                   && LevelTo == null
                   && CommandList.Count == 0;
        }

        /// <summary>
        /// 获取强制生成的单元格。对于确定要被引用的单单元格（如设计时可视化配置的单元格）需要这样做。
        /// </summary>
        /// <returns></returns>
        public IEnumerable<GenerateCellInfo> GetForceGenerateCells()
        {
            // Yields zero to three entries, one per target that is a formula reference object;
            // other values, such as plain strings, produce nothing.
            if (ValueTo is IFormulaReferObject valueReferObject)
            {
                yield return valueReferObject.GetGenerateCellInfo();
            }
            if (NameTo is IFormulaReferObject nameReferObject)
            {
                yield return nameReferObject.GetGenerateCellInfo();
            }
            if (LevelTo is IFormulaReferObject levelReferObject)
            {
                yield return levelReferObject.GetGenerateCellInfo();
            }
        }

        public IEnumerable<LocatedObject<object>> GetFormulaReferObjects(LocationIndicator location)
        {

            // Each reference sits under a resource-named sub-path, so the designer can point at
            // the exact target.
            if (ValueTo is IFormulaReferObject)
            {
                yield return new LocatedObject<object>(ValueTo, location.AppendProperty(Properties.Resources.Node_Value));
            }
            if (NameTo is IFormulaReferObject)
            {
                yield return new LocatedObject<object>(NameTo, location.AppendProperty(Properties.Resources.Node_Name));
            }
            if (LevelTo is IFormulaReferObject)
            {
                yield return new LocatedObject<object>(LevelTo, location.AppendProperty(Properties.Resources.Node_LevelIndex));
            }
        }

        /// <summary>
        /// 设计时，枚举所有可搜索属性
        /// </summary>
        /// <returns></returns>
        public IEnumerable<FindResultItem> EnumSearchableProperty(LocationIndicator location)
        {
            // Always yields exactly three items, with Value null for an unset target, so a search
            // sees every target slot.
            yield return new FindResultItem
            {
                Location = location.AppendProperty(Properties.Resources.Node_Value),
                Value = ValueTo?.ToString()
            };
            yield return new FindResultItem
            {
                Location = location.AppendProperty(Properties.Resources.Node_Name),
                Value = NameTo?.ToString()
            };
            yield return new FindResultItem
            {
                Location = location.AppendProperty(Properties.Resources.Node_LevelIndex),
                Value = LevelTo?.ToString()
            };
        }

        public void AddDocProperties(List<Tuple<string, object>> docProperties, string location)
        {
            // Keys join location and the target label with a hyphen, e.g. location "Command" gives
            // "Command-" followed by the value label.
            docProperties.Add(new Tuple<string, object>(location + "-" + Properties.Resources.Node_Value, ValueTo));
            docProperties.Add(new Tuple<string, object>(location + "-" + Properties.Resources.Node_Name, NameTo));
            docProperties.Add(new Tuple<string, object>(location + "-" + Properties.Resources.Node_LevelIndex, LevelTo));
        }
    }
}
