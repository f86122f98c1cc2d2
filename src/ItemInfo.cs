/*
 * Describes one menu or tree item: display text and value, normal and selected icons with their
 * colours, commands, permitted roles, notification data, expand state and nested child items. The
 * constructor sets the same non-null defaults that the DefaultValue attributes advertise, and the
 * list properties create themselves on first read. Clone copies the whole subtree, and the
 * ShouldSerialize methods keep empty lists out of the serialized output.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Animation;

namespace Forguncy.CustomMenu
{
    public class ItemInfo : ICloneable
    {
        private List<string> _canVisitRoleList;

        [DefaultValue(null)]
        public object Value { get; set; }

        [DefaultValue(null)]
        public string Text { get; set; }

        [DefaultValue(null)]
        public string IconPath { get; set; }

        [DefaultValue(true)]
        public bool IsBuiltInIconPath { get; set; }

        /// <summary>
        /// 图标着色
        /// </summary>
        [DefaultValue("Accent 1")]
        public string SelectedIconColor { get; set; }


        /// <summary>
        /// 图标着色
        /// </summary>
        [DefaultValue("Background 1")]
        public string IconColor { get; set; }

        [DefaultValue(null)]
        public string SelectedIconPath { get; set; }

        [DefaultValue(true)]
        public bool IsBuiltInSelectedIconPath { get; set; }

        [DefaultValue(false)]
        public bool IsDefaultItem { get; set; }
        [DefaultValue(true)]
        public bool IsOldMenuPath { get; set; }

        public List<Command> CommandList { get; set; }

        /// <summary>
        /// Get-only and created on first read, so callers never see null and must fill the list in
        /// place rather than assign a new one.
        /// </summary>
        [PageMetadataJsonIgnore]
        public List<string> CanVisitRoleList
        {
            get
            {
                if (_canVisitRoleList == null)
                {
                    _canVisitRoleList = new List<string>();
                }

                return _canVisitRoleList;
            }
        }

        private List<ItemInfo> _subItems;

        public List<ItemInfo> SubItems
        {
            get
            {
                if (_subItems == null)
                {
                    _subItems = new List<ItemInfo>();
                }

                return _subItems;
            }
        }

        /// <summary>
        /// 通知标记
        /// </summary>
        [DefaultValue(null)]
        public object Notification { get; set; }

        /// <summary>
        /// 树结构是否展开。
        /// </summary>
        [DefaultValue(null)]
        public bool? Expand { get; set; }

        /// <summary>
        /// DefaultValue attributes only describe defaults to serializers and designers; these
        /// assignments are what make a new item actually hold those values.
        /// </summary>
        public ItemInfo()
        {

            this.IsBuiltInSelectedIconPath = true;
            this.IsBuiltInIconPath = true;
            this.IsOldMenuPath = true;
            this.IconColor = "Background 1";
            this.SelectedIconColor = "Accent 1";
        }

        /// <summary>
        /// Makes a deep copy. Value and Notification are cloned when they implement ICloneable and
        /// shared otherwise, and each command is cloned. Role names are copied into a new list, and
        /// every child is cloned recursively, so adding or removing children in the copy does not
        /// affect this item. A null CommandList stays null in the copy.
        /// </summary>
        public object Clone()
        {
            ItemInfo result = new ItemInfo
            {
                Value = Value is ICloneable ? (Value as ICloneable).Clone() : Value,
                Text = Text,
                IconPath = IconPath,
                IsBuiltInIconPath = IsBuiltInIconPath,
                SelectedIconPath = SelectedIconPath,
                IsBuiltInSelectedIconPath = IsBuiltInSelectedIconPath,
                IsDefaultItem = IsDefaultItem,
                IsOldMenuPath = IsOldMenuPath,
                IconColor = IconColor,
                SelectedIconColor = SelectedIconColor,
                Expand = Expand,
            };

            if (CommandList != null)
            {
                result.CommandList = new List<Command>();
                foreach (var command in CommandList)
                {
                    result.CommandList.Add(command.Clone());
                }
            }

            foreach (var role in CanVisitRoleList)
            {
                result.CanVisitRoleList.Add(role);
            }

            foreach (var subItem in SubItems)
            {
                result.SubItems.Add(subItem.Clone() as ItemInfo);
            }

            if (Notification is ICloneable cloneable)
            {
                result.Notification = cloneable.Clone();
            }
            else
            {
                result.Notification = Notification;
            }

            return result;
        }

        public bool ShouldSerializeCommandList()
        {
            return CommandList != null && CommandList.Count > 0;
        }

        /// <summary>
        /// Following the ShouldSerialize naming convention, an item with no children leaves
        /// SubItems out of its serialized form.
        /// </summary>
        public bool ShouldSerializeSubItems()
        {
            return SubItems != null && SubItems.Count > 0;
        }

        public bool ShouldSerializeCanVisitRoleList()
        {
            return CanVisitRoleList != null && CanVisitRoleList.Count > 0;
        }
    }
}
