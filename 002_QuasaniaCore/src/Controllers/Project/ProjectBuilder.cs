/*
 * Compiles a folder of C# sources into a library with Roslyn and edits MSBuild project files. Load
 * collects the .cs files under the project folder named in SystemOptions; GenerateCode rewrites
 * each file holding [DrawableClass] classes by appending code generated from their
 * [QuasaniaProperty] properties; Compile or Compile2 then parses the same list, resolves metadata
 * references from using directives, a fixed assembly list and the Dependencies folder, and emits
 * the DLL, plus a portable PDB in Release. Load must run first, and both compile methods store the
 * EmitResult that PrintErrors reads. The other public methods find the file that declares a type
 * and add, remove or roll back Compile entries in a project file.
 */
namespace Quasania.Core.Controllers.Project
{
    using Attributes;

    using Microsoft.CodeAnalysis;
    using Microsoft.CodeAnalysis.CSharp;
    using Microsoft.CodeAnalysis.CSharp.Syntax;
    using Microsoft.CodeAnalysis.Emit;

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Xml;

    using Controllers.CodeGenerators;

    public partial class ProjectBuilder
    {
        /// <summary>
        /// Name given to the compilation, and the base name of the DLL and PDB that Compile writes
        /// into its temporary folder.
        /// </summary>
        private string _assemblyName;
        /// <summary>
        /// Only the exact string "Release" turns on optimization and PDB output; any other value,
        /// null included, builds Debug without a PDB.
        /// </summary>
        private string _configuration;
        /// <summary>
        /// Full path of the final DLL; in Release the PDB goes beside it with the same name and a
        /// .pdb extension.
        /// </summary>
        private string _outputPath;
        /// <summary>
        /// Source list shared by GenerateCode, Compile, Compile2 and GetMetadataReferences; Load
        /// replaces it and Compile appends its version file to it.
        /// </summary>
        private List<string> _files;

        private string _drawableClassName;

        private string _propertyAttributeName;

        /// <summary>
        /// Result of the last Compile or Compile2; null until one of them has run, which
        /// PrintErrors checks before reading it.
        /// </summary>
        private EmitResult _emitResult;

        public ProjectBuilder()
        {
            // Attributes are matched by the name as written in source ([DrawableClass],
            // [QuasaniaProperty]), so the Attribute suffix is removed.
            _drawableClassName = nameof(DrawableClassAttribute).Replace("Attribute", "");

            _propertyAttributeName = nameof(QuasaniaPropertyAttribute).Replace("Attribute", "");

            // Until Load runs the list is empty, so GenerateCode does nothing and a compile sees
            // no project sources.
            _files = new List<string>();
        }

        /// <summary>
        /// Stores the build settings, then rebuilds the file list from the project folder in
        /// SystemOptions, searched recursively and filtered by IsCorrectLibrary so bin, obj and
        /// Indicator folders are left out.
        /// </summary>
        public void Load(string pathToProject, string assemblyName, string configuration, string outputPath)
        {
            _assemblyName = assemblyName;

            _configuration = configuration;

            _outputPath = outputPath;

            _files = Directory.GetFiles(SystemOptions.Instance.PathToProject, "*.cs", SearchOption.AllDirectories).Where(x => IsCorrectLibrary(x)).ToList();
        }

        public void GenerateCode()
        {
            // Each file is handled on its own: a failure while reading, parsing or writing one
            // file is logged by the catch below and the loop moves to the next file.
            foreach (string file in _files)
            {
                try
                {
                    string sourceCode = File.ReadAllText(file, Encoding.UTF8);

                    SyntaxTree syntaxTree = CSharpSyntaxTree.ParseText(sourceCode);

                    CompilationUnitSyntax root = syntaxTree.GetCompilationUnitRoot();

                    // A class counts as drawable only if it carries [DrawableClass] written exactly
                    // so; a qualified or aliased attribute name does not match.
                    List<ClassDeclarationSyntax> classDeclarations = root.DescendantNodes().OfType<ClassDeclarationSyntax>().Where(HasDrawableClassAttribute).ToList();

                    // Files with no drawable class are left untouched on disk.
                    if (classDeclarations.Count == 0)
                        continue;

                    StringBuilder generatedExtensionMethods = new StringBuilder();

                    // Stays false when every drawable class in the file lacks marked properties,
                    // which keeps such a file from being rewritten.
                    bool generated = false;

                    foreach (ClassDeclarationSyntax classDeclaration in classDeclarations)
                    {
                        string className = classDeclaration.Identifier.ToString();

                        // Only properties whose attribute list names [QuasaniaProperty] are
                        // collected, so a class with none of them produces no generated code.
                        List<PropertyDeclarationSyntax> publicMethods = classDeclaration.DescendantNodes().OfType<PropertyDeclarationSyntax>().Where(HasQuasaniaPropertyAttribute).ToList();

                        // DescendantNodes also reaches into nested types, so marked properties of
                        // a nested class are counted for the outer class too.
                        if (publicMethods.Count > 0)
                        {
                            // Build has to run before Generate; each class gets its own generator,
                            // and the outputs are joined with a blank line between them.
                            IndicatorCodeGenerator indicatorCodeGenerator = new IndicatorCodeGenerator(className, publicMethods);

                            indicatorCodeGenerator.Build();

                            generatedExtensionMethods.AppendLine(indicatorCodeGenerator.Generate());

                            generatedExtensionMethods.AppendLine();

                            generated = true;
                        }
                    }

                    if (generated)
                    {
                        // Only the first namespace declaration in the file, block or file-scoped,
                        // is used; a file with no namespace is not rewritten.
                        BaseNamespaceDeclarationSyntax baseNamespaceDeclarationSyntax = root.DescendantNodes().OfType<BaseNamespaceDeclarationSyntax>().FirstOrDefault();

                        if (baseNamespaceDeclarationSyntax != null)
                        {
                            // DescendantNodes excludes the node itself, so this finds a namespace
                            // nested inside the first one; with a single namespace it is null.
                            NamespaceDeclarationSyntax namespaceDeclarationSyntax = baseNamespaceDeclarationSyntax.DescendantNodes().OfType<NamespaceDeclarationSyntax>().FirstOrDefault();

                            BlockSyntax? foundBlockSyntax = namespaceDeclarationSyntax?.DescendantNodes().OfType<BlockSyntax>().FirstOrDefault();

                            // With no nested namespace the block lookup is null, the nullable
                            // comparison with default is false, and the cut falls at the end of
                            // the first namespace declaration, just after its closing brace for a
                            // block namespace.
                            int namespaceClosingBracePosition = foundBlockSyntax?.CloseBraceToken != default
                                ? foundBlockSyntax.OpenBraceToken.Span.End
                                : baseNamespaceDeclarationSyntax.Span.End;

                            // Keeps the slice below within the source text and skips a zero
                            // position.
                            if (namespaceClosingBracePosition > 0 && namespaceClosingBracePosition <= sourceCode.Length)
                            {
                                // Everything after the cut, including text appended by an earlier
                                // run, is dropped before the new generated code is added.
                                string mainFileContent = sourceCode[..namespaceClosingBracePosition].TrimEnd();

                                string generatedExtensionMethodsString = generatedExtensionMethods.ToString().TrimEnd();

                                string mergedContent = mainFileContent + Environment.NewLine + Environment.NewLine + generatedExtensionMethodsString;

                                // The source file is overwritten in place as UTF-8.
                                File.WriteAllText(file, mergedContent, Encoding.UTF8);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogController.Print($"File processing error: {Path.GetFileName(file)} - {ex.Message}", true);
                }
            }
        }

        /// <summary>
        /// Builds into a fresh temporary folder and copies the results to the output path only when
        /// the emit succeeds, so a failed build leaves the previous output in place. The version
        /// string is compiled in through a generated source file of assembly attributes.
        /// </summary>
        public EmitResult Compile(string version)
        {
            // References are resolved from the project files before the version file is added to
            // the list, so it adds no using-based references.
            List<MetadataReference> references = GetMetadataReferences(_files);

            List<SyntaxTree> treeFiles = new List<SyntaxTree>();

            string tempDir = Path.GetTempPath();

            // A new GUID-named folder per call keeps the DLL and PDB of separate builds from
            // overwriting each other.
            string uniqueId = Guid.NewGuid().ToString("N");

            string tempFolderPath = Path.Combine(tempDir, "quasania_compile", uniqueId);

            Directory.CreateDirectory(tempFolderPath);
            
            string tempFilePath = Path.Combine(tempFolderPath, "TemporaryAssemblyLoaderClass.cs");

            File.WriteAllText(tempFilePath, $@"
using System.Reflection;

[assembly: AssemblyVersion(""{version}"")]
[assembly: AssemblyFileVersion(""{version}"")]
[assembly: AssemblyInformationalVersion(""{version}"")]
");

            // Adding the version file to _files puts it into the compilation below.
            _files.Add(tempFilePath);

            foreach (string filePath in _files)
            {
                string sourceCode = File.ReadAllText(filePath, Encoding.UTF8);

                // DocumentationMode.Parse makes documentation comments parse as structured trivia.
                CSharpParseOptions options = new CSharpParseOptions(LanguageVersion.Latest, DocumentationMode.Parse);

                // Passing the path lets diagnostics name their file, which PrintErrors shortens to
                // the file name.
                SyntaxTree tree = CSharpSyntaxTree.ParseText(sourceCode, options, path: filePath, encoding: Encoding.UTF8);

                treeFiles.Add(tree);
            }

            CSharpCompilation compilation = CSharpCompilation.Create(
                        _assemblyName,
                        treeFiles,
                        references,
                        new CSharpCompilationOptions(
                            outputKind: OutputKind.DynamicallyLinkedLibrary,
                            optimizationLevel: _configuration == "Release"
                                ? OptimizationLevel.Release
                                : OptimizationLevel.Debug)
                            .WithPlatform(Platform.AnyCpu));

            string dllPath = Path.Combine(tempFolderPath, _assemblyName + ".dll");

            string pdbPath = Path.Combine(tempFolderPath, _assemblyName + ".pdb");

            // In Debug the PDB stream is null; a using statement accepts null and has nothing to
            // dispose.
            using (var dllStream = File.Create(dllPath))
            using (var pdbStream = _configuration == "Release" ? File.Create(pdbPath) : null)
            {
                if (_configuration == "Release")
                {
                    _emitResult = compilation.Emit(dllStream, pdbStream, options: new EmitOptions(debugInformationFormat: DebugInformationFormat.PortablePdb));
                }
                else
                {
                    // Debug emits only the DLL, so no PDB is produced or copied.
                    _emitResult = compilation.Emit(dllStream);
                }
            }

            if (_emitResult.Success)
            {
                // Loaded into the current process from its bytes, only to report the version that
                // the version file set.
                Assembly assembly = Assembly.Load(File.ReadAllBytes(dllPath));

                Console.WriteLine($"Assembly builded: {assembly.GetName().Version}");

                WriteNewAssemblyToTerminal(dllPath, _outputPath);

                if (_configuration == "Release")
                {
                    // Example: an output path of out/Lib.dll gives out/Lib.pdb.
                    string destinationPathPdb = Path.ChangeExtension(_outputPath, "pdb");

                    WriteNewAssemblyToTerminal(pdbPath, destinationPathPdb);
                }
            }

            // Returned whether or not the build succeeded; callers check Success or call
            // PrintErrors.
            return _emitResult;
        }

        /// <summary>
        /// Copies a built file to where the terminal loads it from (the build controller loads it
        /// from its bytes, so the file stays free to be replaced), creating the folder if needed.
        /// </summary>
        private void WriteNewAssemblyToTerminal(string sourcePath, string destinationPath)
        {
            // GetFullPath lets a bare file name still yield a folder to create.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(destinationPath)));

            File.Copy(sourcePath, destinationPath, true);
        }

        private void DeleteUniqueTemporaryFiles(string tempFolderPath)
        {
            try
            {
                Path.GetFileNameWithoutExtension(tempFolderPath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Emits straight to the output path rather than a temporary folder and adds no version
        /// file, so the assembly carries only the version attributes the sources declare.
        /// </summary>
        public EmitResult Compile2()
        {
            List<MetadataReference> references = GetMetadataReferences(_files);

            List<SyntaxTree> treeFiles = new List<SyntaxTree>();

            foreach (string filePath in _files)
            {
                string sourceCode = File.ReadAllText(filePath, Encoding.UTF8);

                CSharpParseOptions options = new CSharpParseOptions(LanguageVersion.Latest, DocumentationMode.Parse);

                SyntaxTree tree = CSharpSyntaxTree.ParseText(sourceCode, options, filePath, Encoding.UTF8);

                treeFiles.Add(tree);
            }

            CSharpCompilation compilation = CSharpCompilation.Create(
                _assemblyName,
                treeFiles,
                references,
                new CSharpCompilationOptions(
                        OutputKind.DynamicallyLinkedLibrary,
                        optimizationLevel: _configuration == "Release"
                            ? OptimizationLevel.Release
                            : OptimizationLevel.Debug)
                .WithPlatform(Platform.AnyCpu));

            // An existing output is moved aside under a timestamped name before the new file is
            // created at the same path; each move is followed by a 500 ms pause.
            if (File.Exists(_outputPath))
            {
                RenameFile(_outputPath);

                Thread.Sleep(500);
            }

            if (_configuration == "Release")
            {
                string pdbFile = Path.ChangeExtension(_outputPath, "pdb");

                if (File.Exists(pdbFile))
                {
                    RenameFile(pdbFile);

                    Thread.Sleep(500);
                }

                // FileMode.Create creates or truncates both files, and pdbFilePath records the PDB
                // path in the emitted DLL.
                using (FileStream dllStream = new FileStream(_outputPath, FileMode.Create))
                using (FileStream pdbStream = new FileStream(pdbFile, FileMode.Create))
                {
                    _emitResult = compilation.Emit(
                        dllStream,
                        pdbStream,
                        options: new EmitOptions(debugInformationFormat: DebugInformationFormat.PortablePdb, pdbFilePath: pdbFile));
                }
            }
            else
            {
                // This Emit overload takes a file path and writes only the DLL.
                _emitResult = compilation.Emit(_outputPath);
            }

            return _emitResult;
        }

        /// <summary>
        /// Moves a file to a free timestamped name in the same folder and returns that new path, or
        /// null when the move fails.
        /// </summary>
        private string RenameFile(string fullPath)
        {
            string directory = Path.GetDirectoryName(fullPath);

            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fullPath);
            string extension = Path.GetExtension(fullPath);

            string newFileName;

            int counter = 0;

            do
            {
                // Example: Lib.dll becomes Lib_yyyyMMdd_HHmmss_0.dll with the current time, then
                // _1, _2 and so on while that name is taken.
                string newFileNameTemp = $"{fileNameWithoutExtension}_{DateTime.Now:yyyyMMdd_HHmmss}_{counter}{extension}";

                newFileName = Path.Combine(directory, newFileNameTemp);

                // At most ten candidates, _0 to _9; if all exist the last one is still tried and
                // the move fails with an IOException, which returns null.
                counter++;
            } while (File.Exists(newFileName) && counter < 10);
            
            try
            {
                // Only UnauthorizedAccessException and IOException are caught; any other exception
                // reaches the caller.
                File.Move(fullPath, newFileName);

                return newFileName;
            }
            catch (UnauthorizedAccessException)
            {
                return RenameFileWithEnumeration(fullPath, newFileName);
            }
            catch (IOException)
            {
                return null;
            }
        }

        private string RenameFileWithEnumeration(string originalPath, string newPath)
        {
            try
            {
                ProcessStartInfo processInfo = new ProcessStartInfo
                {
                    FileName = "tasklist"
                };

                processInfo.ArgumentList.Add(originalPath);

                processInfo.ArgumentList.Add(Path.GetFileName(newPath));

                processInfo.WorkingDirectory = Path.GetDirectoryName(originalPath);

                processInfo.UseShellExecute = false;

                processInfo.CreateNoWindow = true;

                processInfo.WindowStyle = ProcessWindowStyle.Hidden;

                using (Process? process = Process.Start(processInfo))
                {
                    process.WaitForExit(1000);

                    // If the process is still running after the one-second wait, reading ExitCode
                    // throws, and the empty catch turns that, like any failure to start, into a
                    // null return.
                    if (process.ExitCode == 0)
                    {
                        return newPath;
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        internal void PrintErrors()
        {
            if (_emitResult == null)
                return;

            // Warnings and informational diagnostics are left out of the report.
            List<Diagnostic> errors = _emitResult.Diagnostics.Where(d => d.Severity == DiagnosticSeverity.Error).ToList();

            if (!errors.Any())
                return;

            StringBuilder logBuilder = new StringBuilder();

            logBuilder.AppendLine($"Compilation failed with {errors.Count} errors:");

            logBuilder.AppendLine();

            foreach (Diagnostic error in errors)
            {
                string message = error.GetMessage();

                Location location = error.Location;

                // Diagnostics without a source location are logged as the bare message.
                if (location.IsInSource)
                {
                    FileLinePositionSpan lineSpan = location.GetLineSpan();

                    string fileName = lineSpan.Path;

                    int lineNumber = lineSpan.StartLinePosition.Line + 1;

                    string shortFileName = Path.GetFileName(fileName);

                    logBuilder.AppendLine($"{message} in {shortFileName} at line {lineNumber}");
                }
                else
                {
                    logBuilder.AppendLine($"{message}");
                }
            }

            LogController.Print(logBuilder.ToString().TrimEnd(), true);
        }

        /// <summary>
        /// Builds references in a fixed order: four core runtime assemblies, assemblies mapped from
        /// the files' using directives, the fixed list in AddQuasaniaReferences, then every DLL
        /// under the project's Dependencies folder. usedReferences removes duplicate names across
        /// the first three steps only; Dependencies DLLs are added without that check.
        /// </summary>
        private List<MetadataReference> GetMetadataReferences(List<string> files)
        {
            List<MetadataReference> references = new List<MetadataReference>();

            HashSet<string> usedReferences = new HashSet<string>();

            AddReference(references, usedReferences, "System.Runtime");

            AddReference(references, usedReferences, "System.Collections");

            AddReference(references, usedReferences, "System.Private.CoreLib");

            AddReference(references, usedReferences, "System.Console");

            HashSet<string> allUsingNamespaces = new HashSet<string>();

            foreach (string file in files)
            {
                // Namespaces from all files go into a set, so each one is mapped once.
                List<string> usings = ExtractUsingStatements(file);

                foreach (string usingNamespace in usings)
                {
                    allUsingNamespaces.Add(usingNamespace);
                }
            }

            foreach (string namespaceName in allUsingNamespaces)
            {
                // Namespaces with no mapping, such as the project's own, return null and add
                // nothing.
                string assemblyName = MapNamespaceToAssembly(namespaceName);

                if (!string.IsNullOrEmpty(assemblyName))
                {
                    AddReference(references, usedReferences, assemblyName);
                }
            }

            AddQuasaniaReferences(references, usedReferences);

            // Directory.GetFiles throws DirectoryNotFoundException when this folder is absent, and
            // nothing here catches it.
            string outputDirectory = Path.Combine(SystemOptions.Instance.PathToProject, "Dependencies");

            // Case-sensitive substring tests on the full path, so any path containing Debug or
            // resources, in a folder or file name, is skipped.
            List<string> additionalDlls = Directory.GetFiles(outputDirectory, "*.dll", SearchOption.AllDirectories)
                .Where(x => x.Contains("Debug") == false && x.Contains("resources") == false).ToList();

            foreach (string additionalDll in additionalDlls)
            {
                try
                {
                    // A file that cannot be read as metadata is skipped silently.
                    references.Add(MetadataReference.CreateFromFile(additionalDll));
                }
                catch
                {
                }
            }

            return references;
        }
        /// <summary>
        /// Reads raw text line by line rather than parsing, so only a using directive alone on its
        /// line counts. Example: "using System.Linq;" has 18 characters and Substring(6, 11) gives
        /// "System.Linq". "using static X;" and "using A = B;" yield "static X" and "A = B", which
        /// later map to nothing; a read error yields an empty list.
        /// </summary>
        private List<string>ExtractUsingStatements(string filePath)
        {
            List<string> usings = new List<string>();

            try
            {
                string sourceCode = File.ReadAllText(filePath);

                // Splitting on '\n' leaves '\r' from Windows line endings, which the Trim below
                // removes.
                string[] lines = sourceCode.Split('\n');

                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i].Trim();

                    if (line.StartsWith("using ") && line.EndsWith(";"))
                    {
                        string usingStatement = line.Substring(6, line.Length - 7).Trim();

                        usings.Add(usingStatement);
                    }
                }
            }
            catch
            {
            }

            return usings;
        }

        private string MapNamespaceToAssembly(string namespaceName)
        {
            Dictionary<string, string> namespaceToAssembly = new Dictionary<string, string>
            {
                { "System", "System.Runtime" },
                { "System.Collections.Generic", "System.Collections" },
                { "System.Linq", "System.Linq" },
                { "System.Text", "System.Text.Encoding" },
                { "System.Threading", "System.Threading" },
                { "System.Net", "System.Net.Primitives" },
                { "System.Net.Http", "System.Net.Http" },
                { "System.Diagnostics", "System.Diagnostics.Process" },
                { "System.Reflection", "System.Reflection" },
                { "System.Windows.Controls", "System.Windows.Forms" },
                { "System.Windows", "System.Windows.Forms" },
                { "CSharpAPI", "CSharpAPI" },
                { "Quasania.Chart", "Quasania.Chart" },
                { "Quasania.Model", "Quasania.Model" },
                { "Quasania.DB", "Quasania.DB" },
                { "Newtonsoft.Json", "Newtonsoft.Json" },
                { "ILGPU", "ILGPU.Algorithms" },
                { "ILGPU.Algorithms", "ILGPU.Algorithms" },
                { "MathNet.Numerics", "MathNet.Numerics" },
                { "MathNet.Numerics.LinearAlgebra", "MathNet.Numerics.LinearAlgebra" },
                { "MathNet.Numerics.LinearAlgebra.Matrix", "MathNet.Numerics.LinearAlgebra.Matrix" },
                { "MathNet.Numerics.LinearAlgebra.Vector", "MathNet.Numerics.LinearAlgebra.Vector" },
            };

            // An exact entry wins over any prefix match.
            if (namespaceToAssembly.ContainsKey(namespaceName))
            {
                return namespaceToAssembly[namespaceName];
            }

            // Otherwise the first key, in the dictionary's enumeration order, that the namespace
            // starts with followed by a dot is used; keys are not sorted by length, so a short key
            // such as System can match before a longer one.
            foreach (string key in namespaceToAssembly.Keys)
            {
                if (namespaceName.StartsWith(key + "."))
                {
                    return namespaceToAssembly[key];
                }
            }

            if (namespaceName.StartsWith("Xceed.Wpf."))
            {
                string[] parts = namespaceName.Split('.');

                return $"Xceed.Wpf.{parts[1]}";
            }

            return null;
        }

        /// <summary>
        /// Resolves the name with Assembly.Load in the current process and references the loaded
        /// file's location; a name already in usedReferences is skipped. A load that succeeds
        /// without a file location adds nothing and leaves the name unmarked; only a load that
        /// throws falls back to searching folders.
        /// </summary>
        private void AddReference(List<MetadataReference> references, HashSet<string> usedReferences, string assemblyName)
        {
            if (usedReferences.Contains(assemblyName))
                return;

            try
            {
                Assembly assembly = Assembly.Load(assemblyName);

                if (assembly != null && !string.IsNullOrEmpty(assembly.Location))
                {
                    references.Add(MetadataReference.CreateFromFile(assembly.Location));

                    usedReferences.Add(assemblyName);
                }
            }
            catch (Exception)
            {
                TryAddStandardReference(references, usedReferences, assemblyName);
            }
        }

        /// <summary>
        /// Looks directly in each candidate folder, not in subfolders, for three file names: for
        /// System.Runtime it tries System.Runtime.dll, System.Runtime.exe and System.dll. The first
        /// file that loads as metadata wins; if none does the name stays unmarked, so a later call
        /// tries again.
        /// </summary>
        private void TryAddStandardReference(List<MetadataReference> references, HashSet<string> usedReferences, string assemblyName)
        {
            string[] trustedPaths = {
                Path.GetDirectoryName(typeof(object).Assembly.Location),
                @"C:\Program Files\dotnet",
                @"C:\Program Files (x86)\dotnet",
                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\.nuget",
                SystemOptions.Instance.PathToProject + @"\Dependencies\References"
            };

            string[] fileNamesToTry = {
                $"{assemblyName}.dll",
                $"{assemblyName}.exe",
                assemblyName.Replace(".Runtime", "") + ".dll"
            };

            foreach (string path in trustedPaths)
            {
                if (Directory.Exists(path))
                {
                    foreach (string fileName in fileNamesToTry)
                    {
                        string fullPath = Path.Combine(path, fileName);

                        if (File.Exists(fullPath))
                        {
                            try
                            {
                                references.Add(MetadataReference.CreateFromFile(fullPath));

                                usedReferences.Add(assemblyName);

                                return;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each fixed name goes through AddReference, so names already added from using directives
        /// are not added twice and names that cannot be resolved are skipped.
        /// </summary>
        private void AddQuasaniaReferences(List<MetadataReference> references, HashSet<string> usedReferences)
        {
            string[] quasaniaAssemblies = {
                "Quasania.Chart",
                "Quasania.Model",
                "Quasania.DB",
                "Quasania.Core",
                "Microsoft.Extensions.Caching.Memory",
                "CSharpAPI",
                "RocksDbSharp",
                "BouncyCastle.Cryptography",
                "Scriban",
                "CsvHelper",
                "MathNet.Numerics",
                "ManagedIrbis",
                "DocumentFormat.OpenXml",
                "ILGPU",
                "ILGPU.Algorithms",
                "DateMaths",
                "Markdig.Signed",
                "AutoMapper",
                "Sharprompt",
                "ClosedXML",
                "SkiaSharp",
                "DxFeed.Graal.Net ",
                "MimeKit",
                "DnsClient",
                "MailKit",
                "Websocket.Client",
                "websocket-sharp",
                "SharpZipLib",
                "NCrontab",
                "IcsMerger",
                "System.Data.SQLite",
                "System.IO.Hashing",
                "DeepCloner",
                "Microsoft.EntityFrameworkCore",
                "MigraDoc.DocumentObjectModel",
                "Xceed.Wpf.Aero.Theme",
                "Xceed.Wpf.Toolkit",
                "Microsoft.Build.Framework",
                "Microsoft.Build.Utilities",
                "Microsoft.CodeAnalysis.Analyzers",
                "Microsoft.CodeAnalysis.CSharp",
                "Microsoft.CodeAnalysis.CSharp.Scripting",
            };

            foreach (string assemblyName in quasaniaAssemblies)
            {
                try
                {
                    AddReference(references, usedReferences, assemblyName);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Tries the quick match first: the first source file named after the type, accepted only
        /// if it declares the type in the namespace. Otherwise every project source file is parsed
        /// in directory order and the first that passes IsClassInNamespace is returned; null when
        /// none does.
        /// </summary>
        public string FindFileByClassContent(string namespaceName, string className)
        {
            string filePath = FindFileByName(className);

            if (!string.IsNullOrEmpty(filePath) && IsClassInNamespace(filePath, namespaceName, className))
            {
                return filePath;
            }

            List<string> allFiles = Directory.GetFiles(SystemOptions.Instance.PathToProject, "*.cs", SearchOption.AllDirectories)
                .Where(x => IsProjectSourceFile(x)).ToList();

            foreach (string file in allFiles)
            {
                if (IsClassInNamespace(file, namespaceName, className))
                {
                    return file;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first file, in GetFiles order, whose name without extension equals className
        /// ignoring case; later files with the same name are not checked, which is why the caller
        /// falls back to a full scan.
        /// </summary>
        private string FindFileByName(string className)
        {
            string expectedFileName = className + ".cs";

            List<string> allFiles = Directory.GetFiles(SystemOptions.Instance.PathToProject, "*.cs", SearchOption.AllDirectories)
                .Where(x => IsProjectSourceFile(x)).ToList();

            foreach (string file in allFiles)
            {
                string fileName = Path.GetFileName(file);

                if (Path.GetFileNameWithoutExtension(file).Equals(className, StringComparison.OrdinalIgnoreCase) ||
                    fileName.Equals(expectedFileName, StringComparison.OrdinalIgnoreCase))
                {
                    return file;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks only inside the first namespace whose written name equals namespaceName exactly,
        /// so a nested namespace is compared by its own written name, not joined with its parent.
        /// Classes, interfaces and structs, nested ones included, are matched by identifier,
        /// case-sensitively.
        /// </summary>
        private bool IsClassInNamespace(string filePath, string namespaceName, string className)
        {
            try
            {
                if (!File.Exists(filePath))
                    return false;

                string content = File.ReadAllText(filePath, Encoding.UTF8);

                SyntaxTree syntaxTree = CSharpSyntaxTree.ParseText(content);

                CompilationUnitSyntax root = syntaxTree.GetCompilationUnitRoot();

                BaseNamespaceDeclarationSyntax namespaceDecl = root.DescendantNodes()
                    .OfType<BaseNamespaceDeclarationSyntax>()
                    .FirstOrDefault(ns => ns.Name.ToString() == namespaceName);

                if (namespaceDecl == null)
                    return false;

                if (namespaceDecl.DescendantNodes().OfType<ClassDeclarationSyntax>()
                    .FirstOrDefault(cls => cls.Identifier.Text == className) != null)
                    return true;

                if (namespaceDecl.DescendantNodes().OfType<InterfaceDeclarationSyntax>()
                    .FirstOrDefault(iface => iface.Identifier.Text == className) != null)
                    return true;

                if (namespaceDecl.DescendantNodes().OfType<StructDeclarationSyntax>()
                    .FirstOrDefault(str => str.Identifier.Text == className) != null)
                    return true;

                // Plain text fallback: any occurrence of "public " plus the name, such as a public
                // constructor, counts, as long as the file also contains "namespace " plus the
                // namespace name.
                if (content.Contains("public " + className) && content.Contains("namespace " + namespaceName))
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                // Any read or parse failure counts as not found.
                DebugController.Print($"Error parsing file {filePath}: {ex.Message}");

                return false;
            }
        }

        public void RemoveFileFromProject(string projectPath, string fileToRemovePath)
        {
            if (!File.Exists(projectPath))
                throw new FileNotFoundException("Файл проекта не найден: " + projectPath);

            // The Include value is compared as produced here, with the platform's directory
            // separator, and must match the project text exactly.
            string relativePath = Path.GetRelativePath(Path.GetDirectoryName(projectPath), fileToRemovePath);

            string projectContent = File.ReadAllText(projectPath, Encoding.UTF8);

            XmlDocument projectXml = new XmlDocument();

            projectXml.LoadXml(projectContent);

            // The XPath has no namespace prefix, so it finds Compile elements only in a project
            // file without a default XML namespace.
            XmlNodeList compileNodes = projectXml.SelectNodes(@"//Compile[@Include]");

            foreach (XmlNode node in compileNodes)
            {
                XmlAttribute includeAttr = node.Attributes["Include"];

                if (includeAttr != null && includeAttr.Value == relativePath)
                {
                    var parent = node.ParentNode;

                    parent?.RemoveChild(node);

                    // An ItemGroup left with no child nodes is removed as well.
                    if (parent != null && !parent.HasChildNodes)
                    {
                        var grandParent = parent.ParentNode;

                        if (grandParent != null)
                        {
                            grandParent.RemoveChild(parent);
                        }
                    }

                    // Only the first matching entry is removed.
                    break;
                }
            }

            using XmlTextWriter textWriter = new XmlTextWriter(projectPath, Encoding.UTF8);

            // The writer was opened over projectPath, which replaces the file, so the whole
            // document is written back indented.
            textWriter.Formatting = Formatting.Indented;

            projectXml.Save(textWriter);
        }

        /// <summary>
        /// Appends a Compile entry to the first ItemGroup in document order, whatever that group
        /// already holds. No check is made for an existing entry, so adding the same file twice
        /// lists it twice.
        /// </summary>
        public void AddFileToProject(string projectPath, string fileToAddPath)
        {
            if (!File.Exists(projectPath))
                throw new FileNotFoundException("Файл проекта не найден: " + projectPath);

            // Example: a project in proj/ and a file at proj/Src/A.cs give the Include value
            // Src/A.cs.
            string relativePath = Path.GetRelativePath(Path.GetDirectoryName(projectPath), fileToAddPath)
                .Replace(@"\", "/");

            string projectContent = File.ReadAllText(projectPath, Encoding.UTF8);

            XmlDocument projectXml = new XmlDocument();

            projectXml.LoadXml(projectContent);

            XmlNode itemGroupNode = null;

            var existingItemGroups = projectXml.SelectNodes("//ItemGroup");

            if (existingItemGroups != null && existingItemGroups.Count > 0)
            {
                itemGroupNode = existingItemGroups[0];
            }
            else
            {
                // New elements take the root element's namespace URI, so in a project with a
                // default XML namespace they are not written with an empty xmlns attribute.
                itemGroupNode = projectXml.CreateElement("ItemGroup", projectXml.DocumentElement.NamespaceURI);

                projectXml.DocumentElement.AppendChild(itemGroupNode);
            }

            XmlElement compileElement = projectXml.CreateElement("Compile", projectXml.DocumentElement.NamespaceURI);

            XmlAttribute includeAttr = projectXml.CreateAttribute("Include");

            includeAttr.Value = relativePath;

            compileElement.Attributes.Append(includeAttr);

            itemGroupNode.AppendChild(compileElement);

            using var textWriter = new XmlTextWriter(projectPath, Encoding.UTF8);

            textWriter.Formatting = Formatting.Indented;

            projectXml.Save(textWriter);
        }

        /// <summary>
        /// Each key is a file path and each value an action: "Add" removes the file's project entry
        /// and deletes the file, while "Backup" copies the file of the same name from workDir back
        /// over it. Any other value is ignored.
        /// </summary>
        public void RollbackImportChanges(string projectPath, Dictionary<string, string> rollbackDict, string workDir)
        {
            foreach (var kvp in rollbackDict)
            {
                if (kvp.Value == "Add")
                {
                    RemoveFileFromProject(projectPath, kvp.Key);

                    if (File.Exists(kvp.Key))
                    {
                        File.Delete(kvp.Key);
                    }
                }
                else if (kvp.Value == "Backup")
                {
                    // Backups are looked up by file name alone, so two keys with the same file
                    // name in different folders share one backup path.
                    string backupPath = Path.Combine(workDir, Path.GetFileName(kvp.Key));

                    // Nothing is restored when either the backup or the target file is missing.
                    if (File.Exists(backupPath) && File.Exists(kvp.Key))
                    {
                        File.Copy(backupPath, kvp.Key, overwrite: true);
                    }
                }
            }
        }

        /// <summary>
        /// Compares the attribute's written name with the short name, so [DrawableClassAttribute]
        /// written with its suffix does not match either.
        /// </summary>
        private bool HasDrawableClassAttribute(ClassDeclarationSyntax classDeclaration)
        {
            return classDeclaration.AttributeLists.Any(list => list.Attributes.Any(attr => attr.Name.ToString() == _drawableClassName));
        }

        /// <summary>
        /// Same rule as for classes: only the short attribute name, written exactly so, counts.
        /// </summary>
        private bool HasQuasaniaPropertyAttribute(PropertyDeclarationSyntax methodDeclaration)
        {
            return methodDeclaration.AttributeLists.Any(HasQuasaniaAttribute);
        }

        private bool HasQuasaniaAttribute(AttributeListSyntax attributeList)
        {
            return attributeList.Attributes.Any(attr => attr.Name.ToString() == _propertyAttributeName);
        }

        /// <summary>
        /// Splits the path relative to the project folder into segments and compares whole segments
        /// case-sensitively: Indicator/Foo.cs and obj/Foo.cs are excluded, while Indicators/Foo.cs
        /// is kept.
        /// </summary>
        private bool IsCorrectLibrary(string file)
        {
            string relativePath = Path.GetRelativePath(SystemOptions.Instance.PathToProject, file);

            var pathParts = relativePath.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });

            if (pathParts.Contains("bin") || pathParts.Contains("obj"))
                return false;

            return !pathParts.Contains("Indicator");
        }

        /// <summary>
        /// Substring tests on the relative path: obj/MainWindow.g.cs is dropped for ".g", and
        /// Views/MainWindow.xaml.cs for ".aml", which ".xaml" contains; bin and obj folders are not
        /// excluded here otherwise.
        /// </summary>
        private bool IsProjectSourceFile(string file)
        {
            string relativePath = Path.GetRelativePath(SystemOptions.Instance.PathToProject, file);

            if (relativePath.Contains(".g"))
                return false;

            return !relativePath.Contains(".aml");
        }
    }
}
