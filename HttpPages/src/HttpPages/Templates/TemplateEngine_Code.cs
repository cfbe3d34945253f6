/*
 * Turns Smarty-style template text into C# source, compiles it in memory with CodeDom and runs it
 * to produce a string. Render and RenderFile look up a compiled template by an integer id, and
 * build it when it is missing or when the given time is newer than the last build. BuildTemplate
 * writes a TemplateContext class with one member per variable and a body. In that body literal
 * text becomes __output.Append calls and each brace tag is translated by the Coco Parser.
 * CompileTemplate adds the needed assembly references, compiles the source and instantiates the
 * class; generated members take their values from Global.Variables whenever a context is
 * constructed.
 */
using Microsoft.CSharp;
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using System.Text;
using HttpPages.Templates.Coco;

namespace HttpPages.Templates
{
	using BosMon.Log;
	/// <summary>
	/// Process-wide registry of named layouts plus the shared Variables dictionary, which every
	/// generated TemplateContext reads from when it is constructed.
	/// </summary>
	public static class Global
	{
		private static ICompiledTemplate _defaultTemplate;
		private static ICompiledTemplate _defaultBlackTemplate;
		private static ICompiledTemplate _defaultTemplateLeftMenu;
		private static ICompiledTemplate _blankTemplate;
		private static ICompiledTemplate _blankBlackTemplate;
		private static ICompiledTemplate _iFrameTemplateLeftMenu;
		private static ICompiledTemplate _whiteTemplate;
		private static ICompiledTemplate _blackTemplate;
		private static ICompiledTemplate _fullscreenTemplate;
		private static ICompiledTemplate _fullscreenBlackTemplate;

		private static readonly Dictionary<string, object> _variables = new Dictionary<string, object>();
		private static readonly Dictionary<string, ICompiledTemplate> _templates = new Dictionary<string, ICompiledTemplate>();
		private static Dictionary<string, object> GetVariables()
        {
			return _variables;
        }

		public static Dictionary<string, ICompiledTemplate> Templates { get => _templates; }
		public static ICompiledTemplate DefaultTemplate { get => _defaultTemplate; set => _defaultTemplate = value; }
		public static ICompiledTemplate DefaultBlackTemplate { get => _defaultBlackTemplate; set => _defaultBlackTemplate = value; }
		public static ICompiledTemplate DefaultTemplateLeftMenu { get => _defaultTemplateLeftMenu; set => _defaultTemplateLeftMenu = value; }
		public static ICompiledTemplate BlankTemplate { get => _blankTemplate; set => _blankTemplate = value; }
		public static ICompiledTemplate BlankBlackTemplate { get => _blankBlackTemplate; set => _blankBlackTemplate = value; }
		public static ICompiledTemplate IFrameTemplateLeftMenu { get => _iFrameTemplateLeftMenu; set => _iFrameTemplateLeftMenu = value; }
		public static ICompiledTemplate WhiteTemplate { get => _whiteTemplate; set => _whiteTemplate = value; }
		public static ICompiledTemplate BlackTemplate { get => _blackTemplate; set => _blackTemplate = value; }
		public static ICompiledTemplate FullscreenTemplate { get => _fullscreenTemplate; set => _fullscreenTemplate = value; }
		public static ICompiledTemplate FullscreenBlackTemplate { get => _fullscreenBlackTemplate; set => _fullscreenBlackTemplate = value; }
		public static Dictionary<string, object> Variables => GetVariables();
	}
	/// <summary>
	/// One menu link for templates: a URL, its text and child links in SubItems keyed by string;
	/// the constructor fills only Url and Description and leaves SubItems empty.
	/// </summary>
	public class MenuLinkTemplateVariable
	{
		public string Url;
		public string Description;
		public readonly Dictionary<string, MenuLinkTemplateVariable> SubItems = new Dictionary<string, MenuLinkTemplateVariable>();
		public MenuLinkTemplateVariable(string url, string description)
		{
			Url = url;
			Description = description;
		}
	}
	public class SmartyEngine
		: TemplateEngine
	{
		#region Fields

		/// <summary>
		/// Render cache with one CompiledEntry per caller-chosen id; every read and write happens
		/// under a lock on this dictionary, and no code here removes entries.
		/// </summary>
		private static IDictionary<int, CompiledEntry> _templates = new Dictionary<int, CompiledEntry>();
		/// <summary>
		/// Cache for BuildTemplate(text, types), keyed by the text plus its name:type pairs; only
		/// successful builds are stored, under a lock on this dictionary.
		/// </summary>
		private static readonly Dictionary<string, ICompiledTemplate> _builtByTypes = new Dictionary<string, ICompiledTemplate>();

		#endregion Fields

		#region Methods - Rendering

		/// <summary>
		/// Reads the whole file on every call, even when the cached template is reused. The file is
		/// rendered under the id fileName.GetHashCode(), so the same path string maps to the same
		/// cache entry within the process. The file's last-write time in UTC decides whether that
		/// entry is rebuilt.
		/// </summary>
		public static string RenderFile(string fileName, IDictionary<string, object> vars)
		{
			var text = File.ReadAllText(fileName);

			var time = File.GetLastWriteTimeUtc(fileName);

			return Render(fileName.GetHashCode(), text, time, vars);
		}

		/// <summary>
		/// Passes DateTime.MinValue, which is never later than a stored build time, so once an id
		/// is cached its template is reused and later content for that id is ignored.
		/// </summary>
		public static string Render(int id, string content, IDictionary<string, object> variables)
		{
			return Render(id, content, DateTime.MinValue, variables);
		}

		/// <summary>
		/// Returns null when the template fails to build and an empty string when running it
		/// throws; otherwise it returns the text produced by the compiled template's RunTemplate.
		/// </summary>
		public static string Render(int id, string content, DateTime lastModified, IDictionary<string, object> variables)
		{
			CompiledEntry entry = null;

			// Compilation happens inside this lock, so builds for all ids run one at a time; the
			// template itself runs after the lock is released.
			lock (_templates)
			{
				if (_templates.TryGetValue(id, out CompiledEntry temp))
				{
					// An entry built at 10:00 UTC for a file last written at 10:05 UTC gives 10:00
					// < 10:05, so it is rebuilt; a file untouched since the build keeps the cached
					// template.
					if (temp.LastModified < lastModified)
					{
						ICompiledTemplate template = BuildTemplate(content, variables);

						if (template == null)
						{
							// On a failed rebuild the old template and its old build time stay in
							// the cache, so the next call with the same time tries to build again.
							return null;
						}

						temp.Template = template;
						// Stamped with the build time rather than the file time, so the next
						// comparison asks whether the source changed after the last build.
						temp.LastModified = DateTime.UtcNow;
					}

					entry = temp;
				}
				else
				{
					ICompiledTemplate template = BuildTemplate(content, variables);

					if (template == null)
					{
						return null;
					}

					entry = new CompiledEntry(id, DateTime.UtcNow, template);
					_templates.Add(id, entry);
				}
			}

			// While the template runs, assembly loads requested by name are answered from
			// assemblies already loaded in this domain; finally removes the handler even if the
			// run throws.
			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
			try
			{
				// The generated RunTemplate constructs a new TemplateContext on each call, so runs
				// of one cached entry do not share an output buffer.
				return entry.Template.RunTemplate(variables);
			}
			catch (Exception ex)
			{
				BosMonLog.WriteLine(LogSeverity.Exception, "SmartyEngine", "Render", "Exception:" + ex.Message);
				return string.Empty;
			}
			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
			}
		}

		#endregion Methods - Rendering

		#region Methods - Templates

		/// <summary>
		/// Reads the file and builds it through the value-based overload; nothing is cached, and
		/// null means compilation failed.
		/// </summary>
		public static ICompiledTemplate BuildTemplateFromFile(string fileName, IDictionary<string, object> variables)
		{
			string text = File.ReadAllText(fileName);

			return BuildTemplate(text, variables);
		}

		/// <summary>
		/// Builds from declared types rather than values. It passes no values to the tag parser and
		/// returns the cached instance when the same text and types come again.
		/// </summary>
		public static ICompiledTemplate BuildTemplate(string text, IDictionary<string, Type> variables)
		{
			// The plug-in builds its layouts at every start; a template built from the same text and types serves again
			// (each run has a context of its own).
			string key = text;
			// Pairs are appended in the dictionary's enumeration order, so the key depends on that
			// order; for text T and name mapped to string the key is T, a NUL, then
			// name:System.String.
			foreach (var kvp in variables ?? new Dictionary<string, Type>())
				key += "\0" + kvp.Key + ":" + kvp.Value;
			lock (_builtByTypes)
				if (_builtByTypes.TryGetValue(key, out ICompiledTemplate built))
					return built;

			StringBuilder codeBuilder = new StringBuilder(text.Length * 2);

			IList<string> usingList;
			IList<string> references = new List<string>();

			usingList = new List<string>();

			IDictionary<string, Type> varTypes = new Dictionary<string, Type>();

			AppendUsing(usingList, typeof(IDictionary<string, object>));
			AppendUsing(usingList, typeof(StringBuilder));

			if (variables == null)
			{
				variables = new Dictionary<string, Type>();
			}

			// A null type is skipped here, but the loop below then throws
			// InvalidOperationException for it before anything is compiled.
			foreach (Type type in variables.Values)
			{
				if (type == null)
				{
					continue;
				}

				AppendTypeDefinition(references, type);
				AppendUsing(usingList, type);
			}

			foreach (string ns in usingList)
			{
				codeBuilder.AppendLine("using " + ns + ";");
			}

			codeBuilder.AppendLine(string.Empty);
			codeBuilder.AppendLine("namespace HttpPages.Templates {");

			foreach (var kvp in variables)
			{
				if (kvp.Value == null)
				{
					throw new InvalidOperationException("Cannot determine data type of variable \"" + kvp.Key + "\" because the value is null.");
				}

				varTypes.Add(kvp.Key, kvp.Value);
			}

			// Each variable becomes a public member named exactly as its key, so keys have to be
			// valid C# identifiers for the generated source to compile.
			codeBuilder.AppendLine("\tpublic class TemplateContext : ICompiledTemplate {");
			codeBuilder.AppendLine("\t\tprivate readonly StringBuilder __output = new StringBuilder();");

            foreach (var kvp in variables)
            {
				if (kvp.Value.IsValueType)
				{
					// For count mapped to int this writes an Int32 property initialised with
					// (Int32)Global.Variables["count"]. The indexer throws KeyNotFoundException
					// when the key is absent at construction, which happens in CompileTemplate and
					// in every RunTemplate.
					codeBuilder.AppendLine("\t\tpublic " + GetTypeName(kvp.Value) + " " + kvp.Key + " { get; set;  } = (" + GetTypeName(kvp.Value) + ")Global.Variables[\"" + kvp.Key + "\"];");
                }
                else
                {
					// For title mapped to string this writes a String field initialised from
					// Global.Variables with an as cast, so a missing key or a value of another
					// type leaves null. It also writes an object property titleValue that returns
					// the field.
					codeBuilder.AppendLine("\t\tpublic " + GetTypeName(kvp.Value) + " " + kvp.Key + " = (Global.Variables.ContainsKey(\"" + kvp.Key + "\") ? Global.Variables[\"" + kvp.Key + "\"] : null) as " + GetTypeName(kvp.Value) + ";");
					codeBuilder.AppendLine("\t\tpublic object " + kvp.Key + "Value { get { return (" + GetTypeName(kvp.Value) + ")" + kvp.Key + "; } }");
				}
            }
			codeBuilder.AppendLine("\t\tpublic Exception Exception { get { return null; } }");
			// Each run builds a fresh context, so member values are read again from
			// Global.Variables and output starts empty.
			codeBuilder.AppendLine("\t\tpublic string RunTemplate(IDictionary<string, object> __vars) { return new TemplateContext().__Body(__vars); }");
			codeBuilder.AppendLine("\t\tprivate string __Body(IDictionary<string, object> __vars) {");
			// Only the types reach the parser here; the values argument is null.
			AppendToBody(codeBuilder, text, null, varTypes);
			codeBuilder.AppendLine("\t\treturn __output.ToString(); }");

			codeBuilder.AppendLine("\t\tpublic string __Run() { return __output.ToString(); }");
			codeBuilder.AppendLine("\t}");
			codeBuilder.AppendLine("}");

			// A failed compile is not cached, so the same text and types are compiled again on the
			// next call.
			ICompiledTemplate template = CompileTemplate(references, codeBuilder.ToString());
			if (template != null)
				lock (_builtByTypes)
					_builtByTypes[key] = template;
			return template;
		}
		/// <summary>
		/// Builds from current values: each variable's C# type is the runtime type of its value, so
		/// the same text with values of other types compiles different source. Nothing is cached
		/// here; Render caches what this returns.
		/// </summary>
		public static ICompiledTemplate BuildTemplate(string text, IDictionary<string, object> variables)
		{
			StringBuilder codeBuilder = new StringBuilder(text.Length * 2);

			IList<string> usingList;
			IList<string> references = new List<string>();

			usingList = new List<string>();

			IDictionary<string, Type> varTypes = new Dictionary<string, Type>();

			AppendUsing(usingList, typeof(IDictionary<string, object>));
			AppendUsing(usingList, typeof(StringBuilder));
			// Combines Global.Variables with the caller's dictionary through
			// Utils.MergeDictionaries; all steps below work on the result.
			variables = Utils.MergeDictionaries(Global.Variables, variables);

			if (variables == null)
			{
				variables = new Dictionary<string, object>();
			}

			foreach (object obj in variables.Values)
			{
				if (obj == null)
				{
					continue;
				}
				AppendTypeDefinition(references, obj.GetType());
				AppendUsing(usingList, obj.GetType());
			}

			foreach (string ns in usingList)
			{
				codeBuilder.AppendLine("using " + ns + ";");
			}

			codeBuilder.AppendLine(string.Empty);
			codeBuilder.AppendLine("namespace HttpPages.Templates {");

			foreach (var kvp in variables)
			{
				if (kvp.Value == null)
				{
					throw new InvalidOperationException("Cannot determine data type of variable \"" + kvp.Key + "\" because the value is null.");
				}

				// The declared type is the value's runtime type, so a List<string> passed where an
				// IEnumerable is meant still becomes a List<String> member.
				varTypes.Add(kvp.Key, kvp.Value.GetType());
			}

			codeBuilder.AppendLine("\tpublic class TemplateContext : ICompiledTemplate {");
			codeBuilder.AppendLine("\t\tprivate readonly StringBuilder __output = new StringBuilder();");

			foreach (var kvp in variables)
			{
				if (kvp.Value.GetType().IsValueType)
				{
					codeBuilder.AppendLine("\t\tpublic " + GetTypeName(kvp.Value.GetType()) + " " + kvp.Key + " { get; set;  } = (" + GetTypeName(kvp.Value.GetType()) + ")Global.Variables[\"" + kvp.Key + "\"];");
				}
				else
				{
					codeBuilder.AppendLine("\t\tpublic " + GetTypeName(kvp.Value.GetType()) + " " + kvp.Key + " = (Global.Variables.ContainsKey(\"" + kvp.Key + "\") ? Global.Variables[\"" + kvp.Key + "\"] : null) as " + GetTypeName(kvp.Value.GetType()) + ";");
					codeBuilder.AppendLine("\t\tpublic object " + kvp.Key + "Value { get { return (" + GetTypeName(kvp.Value.GetType()) + ")" + kvp.Key + "; } }");
				}
			}
			codeBuilder.AppendLine("\t\tpublic Exception Exception { get { return null; } }");
			codeBuilder.AppendLine("\t\tpublic string RunTemplate(IDictionary<string, object> __vars) { return new TemplateContext().__Body(__vars); }");
			codeBuilder.AppendLine("\t\tprivate string __Body(IDictionary<string, object> __vars) {");
			AppendToBody(codeBuilder, text, variables, varTypes);
			codeBuilder.AppendLine("\t\treturn __output.ToString(); }");

			codeBuilder.AppendLine("\t\tpublic string __Run() { return __output.ToString(); }");
			codeBuilder.AppendLine("\t}");
			codeBuilder.AppendLine("}");

			return CompileTemplate(references, codeBuilder.ToString());
		}

		/// <summary>
		/// Adds the namespace of a type and, recursively, of each generic argument, skipping a
		/// namespace already present regardless of case. Dictionary&lt;string, int&gt; adds
		/// System.Collections.Generic, then System once. These directives let the generated code
		/// use the short names that GetTypeName produces.
		/// </summary>
		private static void AppendUsing(IList<string> using_list, Type type)
		{
			string ns = type.Namespace;
			bool add = false;

			ns.Split(new char[] { '.' });

			foreach (string candidate in using_list)
			{
				if (candidate.Equals(ns, StringComparison.InvariantCultureIgnoreCase))
				{
					add = true;
					break;
				}
			}

			if (!add)
			{
				using_list.Add(ns);
			}

			foreach (Type arg_type in type.GetGenericArguments())
			{
				AppendUsing(using_list, arg_type);
			}
		}

		/// <summary>
		/// Maps a collection type to its element's full name: int[] gives System.Int32,
		/// List&lt;string&gt; gives System.String, Dictionary&lt;string, int&gt; gives its first
		/// argument System.String, and any other type gives System.Object.
		/// </summary>
		private static string GetCollectionType(Type type)
		{
			if (type.IsArray)
			{
				return type.GetElementType().FullName;
			}
			if (type.IsGenericType)
			{
				Type[] args = type.GetGenericArguments();

				if (args.Length > 0)
				{
					return args[0].FullName;
				}
			}
			return "System.Object";
		}

		/// <summary>
		/// Collects the file path of the assembly that defines a type and of each generic
		/// argument's assembly. It skips mscorlib, which CompileTemplate always references, and
		/// paths already listed regardless of case.
		/// </summary>
		private static void AppendTypeDefinition(IList<string> references, Type type)
		{
			// Add the reference to this type
			if (type.Assembly.ManifestModule.Name != "mscorlib.dll")
			{
				// A path ending in .dll is later returned unchanged by ResolveAssemblyLocation.
				string codeBase = type.Assembly.Location;

				bool add = false;

				foreach (string candidate in references)
				{
					if (candidate.Equals(codeBase, StringComparison.InvariantCultureIgnoreCase))
					{
						add = true;
						break;
					}
				}

				if (!add)
				{
					references.Add(codeBase);
				}
			}

			Type[] genericTypes = type.GetGenericArguments();

			foreach (Type generic in genericTypes)
			{
				AppendTypeDefinition(references, generic);
			}
		}

		/// <summary>
		/// Appends the statements of the generated __Body: text outside braces becomes
		/// __output.Append calls, and each brace tag goes to the Coco parser, which writes into the
		/// same builder. For a{x}b the first pass emits Append of a and parses {x} (start 1, end
		/// 3); the tail after the loop emits b.
		/// </summary>
		private static string AppendToBody(StringBuilder code, string text, IDictionary<string, object> variables, IDictionary<string, Type> varTypes)
		{
			int lastEnd = -1;
			int start;
			Stack<string> foreachStack = new Stack<string>();

			// Replaced before scanning, so the braces these produce are then read as tag
			// delimiters like any other.
			text = text.Replace("{ldelim}", "{");
			text = text.Replace("{rdelim}", @"}");

			while ((start = text.IndexOf("{", lastEnd + 1)) != -1)
			{
				int tempStart = lastEnd;

				int end = text.IndexOf(@"}", start);
				lastEnd = end;

				// No closing brace follows: everything after the previous tag, including this
				// brace, is written as literal text and the body ends here.
				if (end == -1)
				{
					string rest = text.Substring(tempStart + 1).Replace("\"", "\"\"");
					code.Append("\t\t\t__output.Append(@\"");
					code.Append(rest);
					code.AppendLine("\");");

					return code.ToString();
				}

				// Quotes are doubled because the text lands inside a C# verbatim string: the text
				// a"b is emitted as @"a""b".
				string literal = text.Substring(tempStart + 1, start - (tempStart + 1)).Replace("\"", "\"\"");
				code.Append("\t\t\t__output.Append(@\"");
				code.Append(literal);
				code.AppendLine("\");");

				// The tag runs from its opening brace to the first closing brace, both included.
				string statement = text.Substring(start, (lastEnd + 1) - start);

				// An {else} tag is not sent to the parser. The text up to the next {/foreach} is
				// emitted as literal Append calls, copying any tags in it verbatim, and that
				// {/foreach} is consumed here. Without a later {/foreach}, the rest of the text is
				// emitted literally and the body ends.
				if (statement == "{else}")
				{
					if ((start = text.IndexOf("{/foreach}", lastEnd)) == -1)
					{
						literal = text.Substring(lastEnd + 1).Replace("\"", "\"\"");
						code.Append("\t\t\t__output.Append(@\"");
						code.Append(literal);
						code.AppendLine("\");");

						return code.ToString();
					}

					// Else statement goes up to "{/foreach}"
					literal = text.Substring(lastEnd + 1, start - (lastEnd + 1)).Replace("\"", "\"\"");
					code.Append("\t\t\t__output.Append(@\"");
					code.Append(literal);
					code.AppendLine("\");");

					// {/foreach} is ten characters long, so start + 9 is its closing brace and
					// scanning resumes just after it.
					lastEnd = start + 9;
					continue;
				}

				// The scanner reads one character per byte, so Latin-1 gives it the tag's characters back.
				using (MemoryStream compile = new MemoryStream(Encoding.GetEncoding("iso-8859-1").GetBytes("var context = new TemplateContext();context." + statement)))
				{
					// Every tag's parser gets the same builder, values, types and foreachStack, so
					// state pushed while parsing one tag is visible when later tags are parsed.
					Scanner scanner = new Scanner(compile);
					Parser parser = new Parser(scanner)
					{
						sb = code,
						variables = variables,
						variableTypes = varTypes,
						foreachStack = foreachStack
					};

					parser.Parse();

					compile.Close();
				}
			}

			// Text after the last tag, or the whole text when it has no braces, is emitted as the
			// final literal.
			string output_text = text.Substring(lastEnd + 1).Replace("\"", "\"\"");
			code.Append("\t\t\t__output.Append(@\"");
			code.Append(output_text);
			code.AppendLine("\");");
			return code.ToString();
		}

		/// <summary>
		/// Compiles generated source into an in-memory assembly and returns a new instance of its
		/// first type implementing ICompiledTemplate. It returns null on compiler errors, on a
		/// logged failure while listing types or constructing the instance, or when no such type
		/// exists.
		/// </summary>
		private static ICompiledTemplate CompileTemplate(IList<string> references, string body)
		{
			string error = string.Empty;

			CompilerParameters compilerOptions;

			compilerOptions = new CompilerParameters
			{
				GenerateExecutable = false,
				GenerateInMemory = true,
				TreatWarningsAsErrors = false
			};

			compilerOptions.ReferencedAssemblies.Add("mscorlib.dll");
			// The running assembly is referenced because the generated code uses Global.Variables
			// from this file.
			compilerOptions.ReferencedAssemblies.Add(Assembly.GetExecutingAssembly().Location);

			foreach (string reference in references)
			{
				compilerOptions.ReferencedAssemblies.Add(ResolveAssemblyLocation(reference));
			}

			var codeProvider = new CSharpCodeProvider();

			var compilerResults = AssemblyLoader.CompilerHelper.CompileAssembly(codeProvider, compilerOptions, new string[] { body });

			// Any entry in Errors stops the build: each entry is written to the console as file,
			// line, number and text, and null is returned.
			if (compilerResults.Errors.Count > 0)
			{
				error = string.Empty;
				foreach (CompilerError errorOutput in compilerResults.Errors)
				{
					error += errorOutput.FileName + Environment.NewLine +
											 errorOutput.Line + Environment.NewLine +
											 errorOutput.ErrorNumber + Environment.NewLine +
											 errorOutput.ErrorText + Environment.NewLine;
				}
				Console.WriteLine(error);
				return null;
			}

			Assembly compiledAssembly = compilerResults.CompiledAssembly;
			// Attached while the types are listed and the instance is constructed, so requests by
			// full name resolve to assemblies already loaded.
			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
			try
			{
				Type[] types = compiledAssembly.GetTypes();

				if (types != null)
				{
					foreach (Type type in types)
					{
						// Matched by the interface's full name. Activator runs the generated
						// member initializers, so a value-type variable missing from
						// Global.Variables fails here, is logged and yields null.
						if (type.GetInterface(typeof(ICompiledTemplate).FullName) != null)
						{
							return (ICompiledTemplate)Activator.CreateInstance(type);
						}
					}
				}
			}
			catch (Exception ex)
			{
				BosMonLog.WriteLine(LogSeverity.Error, "SmartyEngine", "CompileCode", "Err:" + ex.ToString());
			}
			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
			}

			return null;
		}
		/// <summary>
		/// Answers a load request only with an already loaded assembly whose full name matches
		/// exactly; returning null leaves the load to fail as usual.
		/// </summary>
		private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			foreach (Assembly assembly in ((AppDomain)sender).GetAssemblies())
			{
				if (assembly.FullName == args.Name)
				{
					return assembly;
				}
			}

			return null;
		}
		/// <summary>
		/// Turns a reference into a path for the compiler. A name ending in .dll is returned as is.
		/// Otherwise it uses the Location of a loaded assembly that is not in-memory and whose file
		/// name without extension matches regardless of case, and failing that it takes the name
		/// relative to the current directory.
		/// </summary>
		private static string ResolveAssemblyLocation(string assemblyName)
		{
			if (assemblyName.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
			{
				return assemblyName;
			}

			assemblyName = assemblyName.ToLower();

			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (IsDynamic(asm))
				{
					continue;
				}

				if (Path.GetFileNameWithoutExtension(asm.Location).ToLower().Equals(assemblyName))
				{
					return asm.Location;
				}
			}

			// Adds .dll only when the fourth character from the end is not a dot: mylib becomes
			// mylib.dll, while mylib.exe keeps its extension; by now the name is lower-cased.
			if (!assemblyName.Substring(assemblyName.Length - 4, 1).Equals("."))
			{
				assemblyName += ".dll";
			}

			return Path.GetFullPath(assemblyName);
		}
		/// <summary>
		/// Treats an assembly as in-memory when its manifest module name starts with this prefix;
		/// ResolveAssemblyLocation skips such assemblies before reading their Location.
		/// </summary>
		private static bool IsDynamic(Assembly assembly)
		{
			return assembly.ManifestModule.Name.StartsWith("<In-Memory Module>");
		}

		#endregion Methods - Templates

		#region Methods - Context stuff

		/// <summary>
		/// Resolves a dotted path whose first segment is a variable name in types. A name without a
		/// dot returns that variable's element type through GetInnerType(Type); with dots, the
		/// overload below walks the rest. An unknown first segment throws KeyNotFoundException.
		/// </summary>
		public static Type GetInnerType(IDictionary<string, Type> types, string name)
		{
			int dotPos = name.IndexOf('.');

			if (dotPos >= 0)
			{
				string varName = name.Substring(0, dotPos);
				string alteredName = name.Substring(dotPos + 1);

				return GetInnerType(types[varName], alteredName);
			}

			return GetInnerType(types[name]);
		}

		/// <summary>
		/// Walks member names through properties or fields, and the last segment returns that
		/// member's own type, not its element type: with user a User whose Orders is
		/// List&lt;Order&gt;, user.Orders gives List&lt;Order&gt;.
		/// </summary>
		public static Type GetInnerType(Type type, string name)
		{
			int dotPos = name.IndexOf('.');

			if (dotPos >= 0)
			{
				string varName = name.Substring(0, dotPos);
				string alteredName = name.Substring(dotPos + 1);

				return GetInnerType(GetPropertyOrField(type, varName), alteredName);
			}

			return GetPropertyOrField(type, name);
		}

		/// <summary>
		/// A public property of that name wins; otherwise a public field is used. If neither
		/// exists, GetField returns null and reading FieldType throws NullReferenceException.
		/// </summary>
		private static Type GetPropertyOrField(Type type, string name)
		{
			PropertyInfo info = type.GetProperty(name);

			if (info != null)
			{
				return info.PropertyType;
			}

			// Must be a field
			return type.GetField(name).FieldType;
		}

		/// <summary>
		/// Same walk as GetInnerType over types, but the final member is reduced to an element type
		/// name: user.Orders with Orders a List&lt;Order&gt; gives the full name of Order.
		/// </summary>
		public static string GetInnerTypeName(IDictionary<string, Type> types, string name)
		{
			int dotPos = name.IndexOf('.');

			if (dotPos >= 0)
			{
				string varName = name.Substring(0, dotPos);
				string alteredName = name.Substring(dotPos + 1);

				return GetInnerTypeName(types[varName], alteredName);
			}

			return GetInnerTypeName(types[name]);
		}

		public static string GetInnerTypeName(Type type, string name)
		{
			int dotPos = name.IndexOf('.');

			if (dotPos >= 0)
			{
				string varName = name.Substring(0, dotPos);
				string alteredName = name.Substring(dotPos + 1);

				return GetInnerTypeName(GetPropertyOrField(type, varName), alteredName);
			}

			return GetInnerTypeName(GetPropertyOrField(type, name));
		}

		/// <summary>
		/// Element type of a collection: the array element, else the first argument of a
		/// constructed generic type (Dictionary&lt;string, int&gt; gives string), else object.
		/// </summary>
		public static Type GetInnerType(Type type)
		{
			if (type.IsArray)
			{
				return type.GetElementType();
			}
			if (type.IsGenericType && !type.IsGenericTypeDefinition)
			{
				Type[] args = type.GetGenericArguments();
				if (args.Length > 0)
				{
					return args[0];
				}
			}
			return new Object().GetType();
		}

		/// <summary>
		/// Names an element type. An array gives its element's full name, and a constructed generic
		/// gives its first argument's full name when that argument is not generic. A generic
		/// argument gets its short name from GetTypeName instead, so List&lt;List&lt;int&gt;&gt;
		/// gives List&lt;Int32&gt;; anything else gives System.Object.
		/// </summary>
		public static string GetInnerTypeName(Type type)
		{
			if (type.IsArray)
			{
				return type.GetElementType().ToString();
			}
			if (type.IsGenericType && !type.IsGenericTypeDefinition)
			{
				StringBuilder sb = new StringBuilder();
				bool first = true;
				foreach (Type arg in type.GetGenericArguments())
				{
					if (!first)
					{
						sb.Append(", ");
					}

					first = false;

					if (arg.IsGenericType)
					{
						sb.Append(GetTypeName(arg));
					}
					else
					{
						return arg.ToString();
					}
				}

				return sb.ToString();
			}
			return "System.Object";
		}
		/// <summary>
		/// Writes a type as C# source with short names: the generic arity suffix is dropped and
		/// arguments are named recursively, so Dictionary&lt;string, List&lt;int&gt;&gt; gives
		/// Dictionary&lt;String, List&lt;Int32&gt;&gt;. Non-generic types give Name alone, which
		/// depends on the using directives from AppendUsing.
		/// </summary>
		public static string GetTypeName(Type type)
		{
			string name = type.Name;
			if (type.IsGenericType)
			{
				if (!type.IsGenericTypeDefinition)
				{
					StringBuilder sb = new StringBuilder();
					if (name.IndexOf('`') > 0)
					{
						sb.AppendFormat(name.Substring(0, name.IndexOf('`')));
					}
					else
					{
						sb.Append(name);
					}

					sb.Append("<");

					bool first = true;
					foreach (Type arg in type.GetGenericArguments())
					{
						if (!first)
						{
							sb.Append(", ");
						}

						first = false;

						sb.Append(GetTypeName(arg));
					}

					sb.Append(">");

					return sb.ToString();
				}
			}
			return name;
		}

		#endregion Methods - Context stuff

		#region CompiledEntry class

		/// <summary>
		/// Render cache record: the compiled template for an id and the UTC time it was last built,
		/// which Render compares with the caller's timestamp.
		/// </summary>
		private sealed class CompiledEntry
		{
			#region Fields

			public DateTime LastModified;
			public int Id;
			public ICompiledTemplate Template;

			#endregion Fields

			#region Constructors

			public CompiledEntry(int id, DateTime lastModified, ICompiledTemplate template)
			{
				this.Id = id;
				this.LastModified = lastModified;
				this.Template = template;
			}

			#endregion Constructors
		}

		#endregion CompiledEntry class
	}

}
