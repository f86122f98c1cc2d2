// Stand-in for the designer program's plug-in SDK (namespace GrapeCity.Forguncy.CellTypes): only
// the members that the plug-in calls. The builder context and the windows it opens are handed in
// by the designer program, so they stay interfaces here.
using System;
using System.Collections.Generic;
using GrapeCity.Forguncy.Commands;

namespace GrapeCity.Forguncy.CellTypes
{
    /// <summary>
    /// The designer's view of the open application and page, handed to property editors.
    /// </summary>
    public interface IBuilderContext
    {
        AuthenticationMode AuthenticationMode { get; }

        UserServiceInfo UserServiceInfo { get; }

        string ForguncyUploadFilesFolderPath { get; }

        string PageName { get; }

        IEnumerable<IListViewInfo> EnumAllListViewInfos(string pageName);

        IEnumerable<TableInfo> EnumAllTableInfos();

        IEnumerable<object> EnumDependenceCells(object value);

        IEnumerable<object> EnumDependenceCellsFromFormula(object formula);

        ICommandWindow GetCommandWindow(CommandScope commandScope);

        IQueryConditionWindow GetQueryConditionWindow(object queryCondition, string tableName);

        ISortConditionWindow GetSortConditionWindow(object sortCondition, string tableName);

        void HideParentDialog(object child);

        void ShowParentDialog(object child);
    }

    public enum AuthenticationMode
    {
        Login,
        Combine,
        Join
    }

    public class UserServiceInfo
    {
        public IEnumerable<string> AllRoles { get; set; } = new List<string>();
    }

    public interface IListViewInfo
    {
        IEnumerable<IListViewTemplateCell> EnumAllTemplateCells();

        List<string> GetAllColumnNames();
    }

    public interface IListViewTemplateCell
    {
        ListViewCellInfo ListViewInfo { get; }
    }

    public class ListViewCellInfo
    {
        public string ListViewName { get; set; }
    }

    public class TableInfo
    {
        public string TableName { get; set; }

        public List<ColumnInfo> Columns { get; set; } = new List<ColumnInfo>();
    }

    public class ColumnInfo
    {
        public string ColumnName { get; set; }

        public TableColumnKind ColumnKind { get; set; }
    }

    public enum TableColumnKind
    {
        Data,
        Calculated
    }

    /// <summary>
    /// The host's command editor window.
    /// </summary>
    public interface ICommandWindow
    {
        event Func<List<Command>> InitCommandEvent;

        event EventHandler<List<Command>> UpdateCommandEvent;

        event EventHandler Closed;

        bool? ShowDialog();
    }

    /// <summary>
    /// The host's query condition editor window.
    /// </summary>
    public interface IQueryConditionWindow
    {
        event EventHandler Closed;

        bool? DialogResult { get; }

        object QueryCondition { get; }

        bool? ShowDialog();
    }

    /// <summary>
    /// The host's sort condition editor window.
    /// </summary>
    public interface ISortConditionWindow
    {
        event EventHandler Closed;

        bool? DialogResult { get; }

        object SortCondition { get; }

        bool? ShowDialog();
    }

    /// <summary>
    /// Groups properties in the designer's property grid under a header.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CategoryHeaderAttribute : Attribute
    {
        private readonly string _categoryHeader;

        public CategoryHeaderAttribute(string categoryHeader)
        {
            _categoryHeader = categoryHeader;
        }

        public virtual string CategoryHeader => _categoryHeader;
    }

    /// <summary>
    /// Declares the parts of a cell type that the designer's style templates can style, and the
    /// preset templates offered for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public abstract class CellTypeStyleTemplateSupportAttribute : Attribute
    {
        public abstract List<CellTypeStyleTemplate> PresetTemplates { get; }

        public abstract List<TemplatePart> TemplateParts { get; }

        public abstract string DefaultTemplateKey { get; }
    }

    public class TemplatePart
    {
        public string Name { get; set; }

        public CellStates SupportStates { get; set; }

        public SupportStyles SupportStyles { get; set; }
    }

    [Flags]
    public enum CellStates
    {
    }

    [Flags]
    public enum SupportStyles
    {
    }

    /// <summary>
    /// A style template: its key and the style of each template part, by part name.
    /// </summary>
    public class CellTypeStyleTemplate
    {
        public string Key { get; set; }

        public Dictionary<string, TemplatePartStyle> Styles { get; set; } = new Dictionary<string, TemplatePartStyle>();
    }

    public class TemplatePartStyle
    {
        public PartStyleUnit NormalStyle { get; set; }

        public PartStyleUnit SelectedStyle { get; set; }
    }

    public class PartStyleUnit
    {
        public string Background { get; set; }

        public string BorderLeftString { get; set; }

        public string BorderTopString { get; set; }

        public string BorderRightString { get; set; }

        public string BorderBottomString { get; set; }

        /// <summary>
        /// This style with every value that the other style sets laid over it.
        /// </summary>
        public PartStyleUnit CombineStyle(PartStyleUnit other)
        {
            return new PartStyleUnit
            {
                Background = other?.Background ?? Background,
                BorderLeftString = other?.BorderLeftString ?? BorderLeftString,
                BorderTopString = other?.BorderTopString ?? BorderTopString,
                BorderRightString = other?.BorderRightString ?? BorderRightString,
                BorderBottomString = other?.BorderBottomString ?? BorderBottomString
            };
        }
    }
}
