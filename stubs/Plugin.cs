// Stand-in for the designer program's plug-in SDK (namespace GrapeCity.Forguncy.Plugin): only the
// members that the plug-in calls. What the designer program hands in (cell info, drawing helper,
// editor data context, file-upload context) stays an interface here. CellReference stands in for
// the host's cell references on a page, and FolderFileUploadContext for the host's upload folders.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CommonUtilities;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Commands;

namespace GrapeCity.Forguncy.Plugin
{
    /// <summary>
    /// Base of every cell type that the designer places on a page.
    /// </summary>
    public abstract class CellType
    {
        public virtual bool GetDesignerPropertyVisible(string propertyName)
        {
            return true;
        }

        public virtual string GetDisplayString(string str)
        {
            return str;
        }

        /// <summary>
        /// The properties that the designer shows, by display name, with their values.
        /// </summary>
        public virtual List<Tuple<string, object>> GetDocProperties(PageScope pageScope, ListViewScope listViewScope, LanguageScope languageScope)
        {
            return TypeDescriptor.GetProperties(this).Cast<PropertyDescriptor>()
                .Where(property => property.IsBrowsable && GetDesignerPropertyVisible(property.Name))
                .Select(property => new Tuple<string, object>(property.DisplayName, property.GetValue(this)))
                .ToList();
        }

        /// <summary>
        /// The formula references of a cell type that reports them, from the page's root location.
        /// </summary>
        public IEnumerable<LocatedObject<object>> GetFormulaReferObjects()
        {
            return (this as IReferenceFormula)?.GetFormulaReferObjects(new LocationIndicator()) ?? Enumerable.Empty<LocatedObject<object>>();
        }
    }

    /// <summary>
    /// A path of names that tells where in a cell something was found.
    /// </summary>
    public class LocationIndicator
    {
        private readonly string[] _path;

        public LocationIndicator(params string[] path)
        {
            _path = path;
        }

        public LocationIndicator AppendProperty(string name)
        {
            return new LocationIndicator(_path.Concat(new[] { name }).ToArray());
        }

        public override string ToString()
        {
            return string.Join(" > ", _path);
        }
    }

    public class LocatedObject<T>
    {
        public LocatedObject(T obj, LocationIndicator location)
        {
            Object = obj;
            Location = location;
        }

        public T Object { get; }

        public LocationIndicator Location { get; }
    }

    public class FindResultItem
    {
        public LocationIndicator Location { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// A cell that must be generated on the page because a setting refers to it.
    /// </summary>
    public class GenerateCellInfo
    {
        public string CellName { get; set; }
    }

    public interface IFormulaReferObject
    {
        GenerateCellInfo GetGenerateCellInfo();
    }

    /// <summary>
    /// Stands in for the host's reference to a cell of the page, as the designer's cell picker
    /// stores it.
    /// </summary>
    public class CellReference : IFormulaReferObject
    {
        public string CellName { get; set; }

        public GenerateCellInfo GetGenerateCellInfo()
        {
            return new GenerateCellInfo { CellName = CellName };
        }

        public override string ToString()
        {
            return "=" + CellName;
        }
    }

    public interface IReferenceCommand
    {
        IEnumerable<LocatedObject<List<Command>>> GetCommandList(LocationIndicator location);
    }

    public interface IReferenceFormula
    {
        IEnumerable<LocatedObject<object>> GetFormulaReferObjects(LocationIndicator location);
    }

    public interface IPropertySearchable
    {
        IEnumerable<FindResultItem> EnumSearchableProperty(LocationIndicator location);
    }

    public interface IForceGenerateCell
    {
        IEnumerable<GenerateCellInfo> GetForceGenerateCells();
    }

    public interface IStyleTemplateSupport
    {
        string TemplateKey { get; set; }
    }

    public interface IReferenceTable
    {
        IEnumerable<LocatedObject<TableCheckInfo>> GetTableInfo(LocationIndicator location);

        void RenameTableColumnName(string tableName, string oldName, string newName);

        void RenameTableName(string oldName, string newName);
    }

    /// <summary>
    /// A table and the columns of it that a setting uses.
    /// </summary>
    public class TableCheckInfo
    {
        public TableCheckInfo(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; }

        public List<string> Columns { get; } = new List<string>();

        public void AddColumns(params string[] columns)
        {
            Columns.AddRange(columns.Where(column => !string.IsNullOrEmpty(column)));
        }
    }

    public interface IDisablePropertySettings
    {
        ForguncyDisabledSettings GetDisabledPropertySettings(ForguncyPageKind pageType);
    }

    public enum ForguncyPageKind
    {
    }

    /// <summary>
    /// Cell settings that the designer disables for a cell type.
    /// </summary>
    [Flags]
    public enum ForguncyDisabledSettings
    {
        Visible = 1,
        Editable = 2,
        Expanded = 4,
        AllCellElements = 8,
        ColumnSource = 16,
        IsVirtual = 32,
        IsDefaultValueByFormula = 64,
        IsUseOtherCellValue = 128,
        ColumnSpan = 256,
        RowSpan = 512,
        TipText = 1024
    }

    public interface ISupportUIPermission
    {
        List<UIPermission> UIPermissions { get; set; }
    }

    public enum UIPermissionScope
    {
        Items
    }

    public class UIPermission
    {
        public UIPermissionScope Scope { get; set; }

        public bool Enabled { get; set; }

        public bool Ignore { get; set; }

        public List<string> AllowRoles { get; set; }

        public List<SubUIPermission> Children { get; set; }
    }

    public class SubUIPermission
    {
        public string Name { get; set; }

        public List<string> AllowRoles { get; set; }

        public List<SubUIPermission> Children { get; set; }
    }

    /// <summary>
    /// Implemented by cell types that keep files uploaded by the user.
    /// </summary>
    public interface INeedUploadFileByUser
    {
        List<FileCopyInfo> GetAllFileSourceAndTargetPathsWhenImportForguncyFile(IFileUploadContext context);

        FileUploadInfo GetUploadFileInfosWhenSaveFile(IFileUploadContext context);
    }

    /// <summary>
    /// The upload folders of the document being saved, and of the one being imported from.
    /// </summary>
    public interface IFileUploadContext
    {
        string SourceDocumentFolder { get; }

        string GetForguncyUploadFilesRelativePath(string documentFolder);

        string GetForguncyUploadFilesFolderLocalPath();

        string GetForguncyUploadImagesRelativePath(string documentFolder);

        string GetForguncyUploadImagesFolderLocalPath();
    }

    /// <summary>
    /// The host's part: upload folders under two document folders, UploadFiles and
    /// UploadFiles/Images in each.
    /// </summary>
    public class FolderFileUploadContext : IFileUploadContext
    {
        private readonly string _documentFolder;

        public FolderFileUploadContext(string sourceDocumentFolder, string documentFolder)
        {
            SourceDocumentFolder = sourceDocumentFolder;
            _documentFolder = documentFolder;
        }

        public string SourceDocumentFolder { get; }

        public string GetForguncyUploadFilesRelativePath(string documentFolder)
        {
            return System.IO.Path.Combine(documentFolder, "UploadFiles");
        }

        public string GetForguncyUploadFilesFolderLocalPath()
        {
            return GetForguncyUploadFilesRelativePath(_documentFolder);
        }

        public string GetForguncyUploadImagesRelativePath(string documentFolder)
        {
            return System.IO.Path.Combine(GetForguncyUploadFilesRelativePath(documentFolder), "Images");
        }

        public string GetForguncyUploadImagesFolderLocalPath()
        {
            return GetForguncyUploadImagesRelativePath(_documentFolder);
        }
    }

    public class FileCopyInfo
    {
        public string SourceFileFolder { get; set; }

        public string SourceFileName { get; set; }

        public string TargetFileFolder { get; set; }

        public string TargetFileName { get; set; }
    }

    public class FileUploadInfo
    {
        public string UploadFileFolder { get; set; }

        public List<string> AllUsedUploadFilePaths { get; } = new List<string>();
    }

    [Flags]
    public enum PageScope
    {
        Header = 1,
        Footer = 2,
        All = 63
    }

    public enum ListViewScope
    {
        None,
        All
    }

    public enum LanguageScope
    {
    }

    public static class PluginUtilities
    {
        /// <summary>
        /// A deep copy, made through the host's JSON form.
        /// </summary>
        public static T CommonClone<T>(T value)
        {
            return JsonUtilities.FromJsonString<T>(JsonUtilities.ToJsonString(value));
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OrderWeightAttribute : Attribute
    {
        public OrderWeightAttribute(int weight)
        {
            Weight = weight;
        }

        public int Weight { get; }
    }

    /// <summary>
    /// Leaves a property out of the saved page.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SaveJsonIgnoreAttribute : Attribute
    {
    }

    /// <summary>
    /// Leaves a property out of the page metadata sent to the browser.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PageMetadataJsonIgnoreAttribute : Attribute
    {
    }

    /// <summary>
    /// The cell type's icon in the designer's toolbox, as a pack URI.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class IconAttribute : Attribute
    {
        public IconAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public class ImageValue : ICloneable
    {
        public string Name { get; set; }

        public string Color { get; set; }

        public bool BuiltIn { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// Designer side of a cell type: preview drawing and property editors. The designer program
    /// creates it from the cell type's [Designer] attribute and sets CellType.
    /// </summary>
    public abstract class CellTypeDesigner<T> where T : CellType
    {
        public T CellType { get; set; }

        public virtual EditorSetting GetEditorSetting(PropertyDescriptor property, IBuilderContext builderContext)
        {
            return null;
        }

        public virtual FrameworkElement GetDrawingControl(ICellInfo cellInfo, IDrawingHelper drawingHelper)
        {
            return null;
        }
    }

    public abstract class EditorSetting
    {
    }

    /// <summary>
    /// Shows a property as a link that runs the command with the property's editor data context.
    /// </summary>
    public class HyperlinkEditorSetting : EditorSetting
    {
        public HyperlinkEditorSetting(ICommand command)
        {
            Command = command;
        }

        public ICommand Command { get; }
    }

    public interface IEditorSettingsDataContext
    {
        object Value { get; set; }
    }

    public interface ISupportPropertyInitialize
    {
        void InitDefaultPropertyValues(IBuilderContext context);
    }

    public interface IDependenceCells
    {
        IEnumerable<object> EnumDependenceCells(IBuilderContext context);
    }

    public interface IDefaultEditAction
    {
        void OnStartEditStarting(IBuilderContext builderContext, StartEditingEventArgs args);
    }

    public class StartEditingEventArgs : EventArgs
    {
        public bool CancelEdit { get; set; }

        public string DefaultActionPropertyName { get; set; }
    }

    public interface IStyleTemplateCustomDrawingSupport
    {
        FrameworkElement GetStyleTemplateCustomDrawingControl(ICellInfo cellInfo, IDrawingHelper drawingHelper, string displayText);

        Size GetPreviewSize();
    }

    public interface IStyleInfo
    {
        string BackgroundStr { get; }
    }

    public interface ICellInfo : IStyleInfo
    {
        Dictionary<string, TemplatePartStyle> StyleTemplateInfo { get; }
    }

    /// <summary>
    /// The host's preview control for a template part style; the host's implementation is a
    /// FrameworkElement.
    /// </summary>
    public interface IStylePreviewControl
    {
        UIElement Child { get; set; }
    }

    [Flags]
    public enum CopyFontInfoToControlOption
    {
        NormalFont = 1,
        Size = 2,
        StyleBoldEtc = 4,
        ColorSupperNull = 8
    }

    public interface IDrawingHelper
    {
        double ZoomFactor { get; }

        string ForguncyUploadFilesFolderPath { get; }

        Brush GetBrush(string color);

        IStylePreviewControl CreateStylePreviewControl(PartStyleUnit style);

        Control GetForguncyImageControl(string imageFileName, string color);

        string GetForguncyImageFullFileName(string imagePath, bool isBuiltIn);

        void SetFontInfoToControl(FrameworkElement control, CopyFontInfoToControlOption option);

        List<Dictionary<string, object>> GetTableDataForPreview(string tableName, List<string> columns, object queryCondition, bool distinct);
    }
}
