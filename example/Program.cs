/*
 * Acts as the designer host for a plug-in. It reads PluginConfig.json from the executable's
 * folder, loads each listed assembly and prints every concrete CellType subclass found there. It
 * then loads the page named by the first argument into a list of CellType through the host JSON
 * settings and applies any table or column renames to cells that implement IReferenceTable. Next
 * it prints what each cell reports through its interfaces and attributes, then writes the page
 * back out as JSON. Renames run before printing, so the printed tables and the saved page both
 * show the new names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using CommonUtilities;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using Newtonsoft.Json.Linq;

namespace HostExample
{
    /// <summary>
    /// Does the designer program's part: loads the plug-in named by PluginConfig.json, lists its
    /// cell types, loads a page of cells and prints what the designer asks of each cell.
    /// Usage: HostExample PAGE.json [--rename-table OLD NEW] [--rename-column TABLE OLD NEW]
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The manifest, plug-in assemblies and upload folders resolve against this folder. The
        /// page path in args[0] resolves against the current directory.
        /// </summary>
        private static readonly string OutputFolder = AppDomain.CurrentDomain.BaseDirectory;

        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Usage: HostExample PAGE.json [--rename-table OLD NEW] [--rename-column TABLE OLD NEW]");
                return 1;
            }

            var manifest = JObject.Parse(File.ReadAllText(Path.Combine(OutputFolder, "PluginConfig.json")));
            Console.WriteLine("Plug-in: " + manifest["name"]);
            // Each entry is an assembly file name relative to OutputFolder.
            foreach (var assemblyName in manifest["assembly"].Values<string>())
            {
                foreach (var type in GetLoadableTypes(Assembly.LoadFrom(Path.Combine(OutputFolder, assemblyName))).Where(IsCellType))
                {
                    // CreateInstance needs a public parameterless constructor, and the instance's
                    // ToString is printed. A missing attribute prints as empty text.
                    Console.WriteLine($"  Cell type {type.FullName}: {Activator.CreateInstance(type)}; " +
                        $"category {type.GetCustomAttribute<CategoryAttribute>()?.Category}; " +
                        $"icon {type.GetCustomAttribute<IconAttribute>()?.Path}; " +
                        $"designer {type.GetCustomAttribute<DesignerAttribute>()?.DesignerTypeName}");
                }
            }

            var cells = JsonUtilities.FromJsonString<List<CellType>>(File.ReadAllText(args[0]));
            // Renames come before printing and saving, so both reflect them.
            ApplyRenames(args, cells.OfType<IReferenceTable>().ToList());

            // The first folder is the imported-from document and the second is the document being
            // saved. The upload paths printed per cell derive from these.
            var uploadContext = new FolderFileUploadContext(Path.Combine(OutputFolder, "ImportedDocument"), Path.Combine(OutputFolder, "Document"));
            foreach (var cell in cells)
            {
                PrintCell(cell, uploadContext);
            }

            Console.WriteLine("Saved page:");
            Console.WriteLine(JsonUtilities.ToJsonString(cells));
            return 0;
        }

        /// <summary>
        /// The designer shows what loads: designers and dialogs need WPF, which may be missing.
        /// </summary>
        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types that failed to load are null in this array. Dropping them keeps every type
                // that did load.
                return e.Types.Where(t => t != null);
            }
        }

        private static bool IsCellType(Type type)
        {
            try
            {
                // A type whose base types cannot be resolved throws here and is treated as not a
                // cell type.
                return typeof(CellType).IsAssignableFrom(type) && !type.IsAbstract;
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        private static void ApplyRenames(string[] args, List<IReferenceTable> cells)
        {
            // Starts at 1 because args[0] is the page. For "p.json --rename-table A B
            // --rename-column B x y", i=1 renames A to B and jumps to 4, where the column rename
            // sees table B. Unknown or short options are skipped one argument at a time.
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--rename-table" && i + 2 < args.Length)
                {
                    // The lambda reads i, but ForEach runs at once, before i advances.
                    cells.ForEach(cell => cell.RenameTableName(args[i + 1], args[i + 2]));
                    i += 2;
                }
                else if (args[i] == "--rename-column" && i + 3 < args.Length)
                {
                    cells.ForEach(cell => cell.RenameTableColumnName(args[i + 1], args[i + 2], args[i + 3]));
                    i += 3;
                }
            }
        }

        private static void PrintCell(CellType cell, IFileUploadContext uploadContext)
        {
            // An empty path, so every printed location starts at the cell's own top-level names.
            var root = new LocationIndicator();
            Console.WriteLine($"Cell {cell}");
            // Looked up by name through reflection, so a cell type without a public GetLevelCount
            // simply prints no level line.
            var levelCount = cell.GetType().GetMethod("GetLevelCount")?.Invoke(cell, null);
            if (levelCount != null)
            {
                Console.WriteLine($"  Levels: {levelCount}");
            }

            // Uses raw property names filtered only by the cell's visibility check. The doc
            // properties below also require Browsable and show display names.
            Print("Shown properties", cell.GetType().GetProperties().Select(p => p.Name).Where(cell.GetDesignerPropertyVisible));
            if (cell is IReferenceCommand commands)
            {
                Print("Commands", commands.GetCommandList(root).Select(c => $"{c.Location}: {c.Object?.Count ?? 0} command(s)"));
            }
            if (cell is IReferenceFormula formulas)
            {
                Print("Formula references", formulas.GetFormulaReferObjects(root).Select(f => $"{f.Location}: {f.Object}"));
            }
            if (cell is IPropertySearchable searchable)
            {
                Print("Search", searchable.EnumSearchableProperty(root).Select(s => $"{s.Location} = {s.Value}"));
            }
            if (cell is IReferenceTable tables)
            {
                Print("Tables", tables.GetTableInfo(root).Select(t => $"{t.Object.TableName} ({string.Join(", ", t.Object.Columns)}) at {t.Location}"));
            }
            if (cell is ISupportUIPermission permissions)
            {
                // Only each permission's children are described. The top-level permission's own
                // roles are not printed.
                Print("UI permissions", permissions.UIPermissions.SelectMany(p => DescribePermissions(p.Children, "")));
            }
            if (cell is INeedUploadFileByUser uploads)
            {
                var saved = uploads.GetUploadFileInfosWhenSaveFile(uploadContext);
                Print("Icon files kept on save in " + saved.UploadFileFolder, saved.AllUsedUploadFilePaths);
                Print("Icon files copied on import", uploads.GetAllFileSourceAndTargetPathsWhenImportForguncyFile(uploadContext)
                    .Select(f => $"{Path.Combine(f.SourceFileFolder, f.SourceFileName)} -> {Path.Combine(f.TargetFileFolder, f.TargetFileName)}"));
            }
            if (cell is IForceGenerateCell generate)
            {
                Print("Cells to generate", generate.GetForceGenerateCells().Select(g => g.CellName));
            }
            // All three scopes are passed as their default value 0.
            Print("Doc properties", cell.GetDocProperties(default, default, default).Select(p => $"{p.Item1} = {p.Item2}"));
            var templates = cell.GetType().GetCustomAttribute<CellTypeStyleTemplateSupportAttribute>();
            if (templates != null)
            {
                Print("Preset style templates", templates.PresetTemplates.Select(t => t.Key));
            }
        }

        /// <summary>
        /// A null child list or role list counts as empty. The output is depth-first, with each
        /// parent before its children and two more spaces of indent per level.
        /// </summary>
        private static IEnumerable<string> DescribePermissions(List<SubUIPermission> permissions, string indent)
        {
            foreach (var permission in permissions ?? new List<SubUIPermission>())
            {
                yield return $"{indent}{permission.Name}: {string.Join(", ", permission.AllowRoles ?? new List<string>())}";
                foreach (var line in DescribePermissions(permission.Children, indent + "  "))
                {
                    yield return line;
                }
            }
        }

        /// <summary>
        /// The title prints even when there are no lines. The query passed in only runs here, as it
        /// is enumerated.
        /// </summary>
        private static void Print(string title, IEnumerable<string> lines)
        {
            Console.WriteLine($"  {title}:");
            foreach (var line in lines)
            {
                Console.WriteLine("    " + line);
            }
        }
    }
}
