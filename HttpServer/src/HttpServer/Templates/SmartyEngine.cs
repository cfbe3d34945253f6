/*
 * Turns brace-tagged template text into C# source, compiles it in memory, caches the resulting
 * ICompiledTemplate by an integer id, and runs it against a dictionary of variables. Render checks
 * the shared static cache under a lock, rebuilds an entry when the caller's timestamp is newer
 * than the entry's build time, then runs the template while holding a lock on that entry.
 * BuildTemplate merges global variables, collects namespaces and assembly paths from the runtime
 * types of the variable values, and emits a class deriving from BaseCompiledTemplate. It then
 * passes each "{...}" tag to the Coco Scanner and Parser, which append code to the same
 * StringBuilder, and CompileCode instantiates the compiled class. The type helpers resolve dotted
 * field paths and produce the C# type names written into the generated code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using BosMon.Utils;
using BosMon.Log;
using HttpServer.Templates.Coco;

namespace HttpServer.Templates
{
    public class SmartyEngine : TemplateEngine
    {
        #region 数据成员变量
        /// <summary>
        /// Cache entry; lastModified holds the UTC time the entry was built, not the template's own
        /// timestamp.
        /// </summary>
        private sealed class CachedCompiledTemplate
        {
            public int id;
            public DateTime lastModified;
            public ICompiledTemplate template;

            public CachedCompiledTemplate(int id, DateTime lastModified, ICompiledTemplate compiledTemplate)
            {
                this.id = id;
                this.lastModified = lastModified;
                this.template = compiledTemplate;
            }
        }
        /// <summary>
        /// Shared by every caller and keyed only by id; it is guarded by locking the dictionary
        /// itself, and no code here ever removes entries.
        /// </summary>
        private static IDictionary<int,CachedCompiledTemplate> _cachedTemplates = new Dictionary<int, CachedCompiledTemplate>();
        #endregion
        
        #region Public methods
        /// <summary>
        /// 生成内容并返回结果
        /// </summary>
        /// <param name="fileName">模板存放绝对路径</param>
        /// <param name="vars">动态数据绑定</param>
        public static string RenderFile(string fileName,IDictionary<string, Object> vars)
        {
            //读取模板文件
            string content = File.ReadAllText(fileName);
            //模板编译的时间
            DateTime lastModified = File.GetLastWriteTimeUtc(fileName);
            //数据绑定
            return Render(fileName.GetHashCode(), content, lastModified, vars);
        }

        /// <summary>
        /// Render a template from string。从字符串中生成内容并返回结果
        /// </summary>
        /// <param name="id">模板id</param>
        /// <param name="content">模板内容</param>
        /// <param name="variables">动态数据绑定</param>
        public static string Render(int id, string content, IDictionary<string, Object> variables)
        {
            //将当前内容当做新的模板
            return Render(id, content, DateTime.MinValue, variables);
        }

        /// <summary>
        /// 生成内容并返回结果
        /// </summary>
        /// <param name="id">模板id</param>
        /// <param name="content">模板内容</param>
        /// <param name="lastModified">模板编译的时间</param>
        /// <param name="variables">动态数据绑定</param>
        public static string Render(int id, string content, DateTime lastModified, IDictionary<string,Object> variables)
        {
            CachedCompiledTemplate cachedTemplate=null;

            // The lock is held through compilation, so concurrent renders wait while any template
            // is being built.
            lock (_cachedTemplates)
            {
                IDictionary<int, CachedCompiledTemplate> templates = _cachedTemplates;
                if(templates.TryGetValue(id, out cachedTemplate))
                {
                    // A rebuild happens only when the supplied time is later than the build time:
                    // an entry built at 10:00 UTC is rebuilt for a file written at 10:05 UTC. The
                    // overload that passes DateTime.MinValue therefore never rebuilds a cached id,
                    // even if the content differs.
                    if (cachedTemplate.lastModified < lastModified)
                    {
                        // BuildTemplate returns null when compilation fails; Render then returns
                        // null and leaves the old entry in place.
                        ICompiledTemplate adhocTemp = BuildTemplate(content, variables);
                        if (adhocTemp == null)
                            return null;

                        cachedTemplate.template = adhocTemp;
                        // The entry is stamped with the current UTC time rather than the caller's
                        // time, so later calls compare against the moment of the rebuild.
                        cachedTemplate.lastModified = DateTime.UtcNow;
                    }
                }
                else
                {
                    ICompiledTemplate adhocTemp = BuildTemplate(content, variables);
                    if (adhocTemp == null)
                        return null;

                    cachedTemplate = new CachedCompiledTemplate(id, DateTime.UtcNow, adhocTemp);
                    _cachedTemplates.Add(id, cachedTemplate);
                }
            }
            // Subscribed only while the template runs, so assemblies already loaded in the domain
            // (such as the in-memory template assembly) can be found by full name; the finally
            // block removes it again.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);

            try
            {
                // Serializes runs of a single compiled instance, because the generated RunTemplate
                // clears and appends to an sb that is not a local of that method.
                lock (cachedTemplate)
                {
                    return cachedTemplate.template.RunTemplate(variables);
                }
            }
            catch (Exception ex)
            {
                // Runtime failures are logged and produce an empty string, unlike build failures,
                // which produce null.
                BosMonLog.WriteLine(LogSeverity.WarningError, "SmartyEngine", "Render",
                                    "发生异常: " + ex.Message);
                return string.Empty;
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
            }
        }

        /// <summary>
        /// Returns a newly built template. Primarily intended for debug, generally you should use Render instead.
        /// </summary>
        public static ICompiledTemplate BuildTemplateFromFile(string fileName, IDictionary<string,Object> variables)
        {
            //读取模板文件
            string content = File.ReadAllText(fileName);
            //解析模板并生成c#代码
            return BuildTemplate(content, variables);
        }

        /// <summary>
        /// Returns a newly built template. Primarily intended for debug, generally you should use Render instead.
        /// </summary>
        public static ICompiledTemplate BuildTemplate(string text, IDictionary<string, Object> variables)
        {
            // Initial capacity of twice the template length, since the generated code wraps the
            // template text.
            StringBuilder sb = new StringBuilder(text.Length * 2);

            //从变量中取得变量类型
            IList<string> assemblies = new List<string>();
            IList<string> namespaces = new List<string>();
            IDictionary<string, Type> variableTypes = new Dictionary<string, Type>();

            // RunTemplate's signature uses IDictionary, so the namespace of this type is always
            // imported.
            AddNamespaces(namespaces, typeof(IDictionary<string, object>));

            //简化总是将global中定义的变量合并到variables中去
            variables = Utils.MergeDictionaries(Global.Variables, variables);

            // Covers the case where the merge yields null, so the loops below get an empty
            // dictionary.
            if (variables == null)
            {
                variables = new Dictionary<string, object>();
            }

            // Each value's runtime type decides which namespaces and assembly paths are added; a
            // null value makes GetType throw here.
            foreach (KeyValuePair<string, Object> de in variables)
            {
                AddAssemblies(assemblies, de.Value.GetType());
                AddNamespaces(namespaces, de.Value.GetType());
            }

            //generate text for includes
            foreach (string s in namespaces)
            {
                // One using directive per collected namespace, which lets GetTypeName emit short
                // type names.
                sb.AppendLine("using " + s + ";");
            }

            //生成类头
            sb.AppendLine("public class BuiltTemplate : HttpServer.Templates.Impl.BaseCompiledTemplate");
            sb.AppendLine("{");

            //生成输出方法的代码

            // 变量定义: 先放属性然后再放方法并且常量标注为readonly
            foreach (KeyValuePair<string, object> p in variables)
            {
                // variableTypes records the build-time type of each variable; the parser and the
                // GetInnerType helpers look types up in it.
                variableTypes.Add(p.Key, p.Value.GetType());

                // Keys become C# identifiers in the generated class, so each key must be a valid
                // identifier.
                sb.AppendLine("\tpublic readonly " + GetTypeName(p.Value.GetType()) + " " + p.Key + ";");
            }
            //定义构造函数
            sb.AppendLine("\tpublic BuiltTemplate()");
            sb.AppendLine("\t{");
            sb.AppendLine("\t}");
            //生成主方法
            sb.AppendLine("\tpublic override string RunTemplate(IDictionary<string, dynamic> variables)");
            sb.AppendLine("\t{");
            sb.AppendLine("\t\tstring _tmpStr = null;");
            // Clears the output buffer at the start of every run.
            sb.AppendLine("\t\tsb.Length = 0;");
            //get parent type
            foreach (KeyValuePair<string, object> p in variables)
            {
                // Value types are unboxed with a cast, for example "var count =
                // (Int32)variables["count"];". Reference types use "as", and the next emitted line
                // throws ArgumentException when the value passed at render time is not of the
                // build-time type.
                if (p.Value.GetType().IsValueType)
                {
                    sb.AppendLine("\t\tvar " + p.Key + " = (" + GetTypeName(p.Value.GetType()) + ")variables[\"" + p.Key + "\"];");
                }
                else
                {
                    sb.AppendLine("\t\tvar " + p.Key + "=variables[\"" + p.Key + "\"] as " + GetTypeName(p.Value.GetType()) +
                                  ";");
                    sb.AppendLine("\t\tif(" + p.Key + "==null) throw new System.ArgumentException(\"" + GetTypeName(p.Value.GetType()) + " expected for " + p.Key + "\");");
                }
            }
            //解析模板
            CreateContent(sb, text, variables,variableTypes);

            sb.AppendLine();
            //变量方法结束
            sb.AppendLine("\t\t_tmpStr = sb.ToString();");
            sb.AppendLine("\t\treturn _tmpStr;");
            sb.AppendLine("\t}");
            //类结束
            sb.AppendLine("}");
            
            string code = sb.ToString();

            //根据程序集列表与C#代码编译代码并返回模板处理接口
            return CompileCode(assemblies, code);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Recurses into generic arguments, so List&lt;Dictionary&lt;string,Foo&gt;&gt; adds
        /// System.Collections.Generic, System and Foo's namespace. Names are compared
        /// case-insensitively to avoid duplicates.
        /// </summary>
        private static void AddNamespaces(IList<string> target, Type t)
        {
            string name = t.Namespace;
 
            bool found = false;
            foreach (string s in target)
            {
                if (s.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                {
                    found = true;
                    break;
                }
            }
            if (!found)
                target.Add(name);

            Type[] types = t.GetGenericArguments();
            foreach (Type type in types)
            {
                AddNamespaces(target, type);
            }
        }

        /// <summary>
        /// Returns the array element's full name, the first generic argument's full name, or
        /// "System.String" for any other type.
        /// </summary>
        private static string GetElementType(Type t)
        {
            //是一个特殊的数组类型
            if (t.IsArray)
            {
                return t.GetElementType().FullName;
            }

            //是一个泛型类型
            if (t.IsGenericType)
            {
                Type[] argumentTypes = t.GetGenericArguments();
                if (argumentTypes.Length > 0)
                {
                    return argumentTypes[0].FullName;
                }
            }
            return "System.String";
        }

        /// <summary>
        /// 收集类型所在程序集的路径
        /// </summary>
        /// <param name="target"></param>
        /// <param name="t"></param>
        private static void AddAssemblies(IList<string> target, Type t)
        {
            // mscorlib is skipped because CompileCode always references it by name.
            if (t.Assembly.ManifestModule.Name != "mscorlib.dll") //特殊处理下
            {
                // Stores the assembly file path, compared case-insensitively; generic arguments
                // are then visited so their assemblies are referenced too.
                string name = t.Assembly.Location;
                bool found = false;
                foreach (string s in target)
                {
                    if (s.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                    target.Add(name);
            }

            Type[] types = t.GetGenericArguments();
            foreach (Type type in types)
            {
                AddAssemblies(target, type);
            }
        }

        /// <summary>
        /// 解析模板内容并生成对应的C#代码
        /// </summary>
        private static string CreateContent(StringBuilder sb, string text, IDictionary<string, object> variables, IDictionary<string, Type> variableTypes)
        {
            int end = 0;
            int lastEnd = 0;
            Stack<string> foreachStack = new Stack<string>();

            // Removes one space just inside each brace, so "{ x }" becomes "{x}"; "{  x}" keeps
            // one space.
            text = text.Replace("{ ", "{");
            text = text.Replace(" }", "}");

            int start;
            string html;
            // Scans for the next "{" from the end of the previous tag; text outside tags is copied
            // verbatim. A "{" with no closing "}" ends the scan, and the rest is output as text.
            while ((start = text.IndexOf("{", end)) != -1)
            {
                // lastEnd is the index of the previous tag's closing "}", or 0 before the first
                // tag.
                lastEnd = end;
                if ((end = text.IndexOf("}", start)) == -1)
                {
                    // With no closing brace, end is restored so the text after the previous tag is
                    // emitted as plain text after the loop.
                    end = lastEnd;
                    break;
                }

                // On the first pass there is no previous "}", so -1 makes the text slice below
                // start at index 0.
                if (lastEnd == 0)
                    lastEnd = -1;

                //输出标签前的文本
                html = text.Substring(lastEnd + 1, start - (lastEnd + 1)).Replace("\"", "\"\"");
                // Text is emitted as a verbatim literal with quotes doubled: He said "hi" becomes
                // @"He said ""hi""".
                sb.Append("\t\tsb.Append(@\"");
                sb.Append(html);
                sb.AppendLine("\");");

                // The tag includes both braces, e.g. "{foreach ...}".
                string tag = text.Substring(start, end + 1 - start);
                if (tag == "{literal}")
                {
                    // Everything between {literal} and {/literal} is copied as text without
                    // parsing.
                    if ((start = text.IndexOf("{/literal}", end)) != -1)
                    {
                        html = text.Substring(end + 1, start - (end + 1)).Replace("\"", "\"\"");
                        sb.Append("\t\tsb.Append(@\"");
                        sb.Append(html);
                        sb.AppendLine("\");");
                        // "{/literal}" is ten characters, so start + 9 is its closing "}" and
                        // scanning resumes after it.
                        end = start + 9;
                    }
                    else
                    {
                        // With no {/literal}, the rest of the template is copied as text and the
                        // method ends at once.
                        html = text.Substring(end + 1).Replace("\"", "\"\"");
                        sb.Append("\t\tsb.Append(@\"");
                        sb.Append(html);
                        sb.AppendLine("\");");
                        return sb.ToString();
                    }
                }
                else
                {
                    //解析标签
                    // The scanner reads one character per byte, so Latin-1 gives it the tag's characters back.
                    byte[] bytes = Encoding.GetEncoding("iso-8859-1").GetBytes(tag);
                    // A new Scanner and Parser handle each tag, but they share the same
                    // foreachStack. This lets a closing tag match the block opened by an earlier
                    // tag.
                    using (MemoryStream stream = new MemoryStream(bytes))
                    {
                        Scanner scanner = new Scanner(stream);
                        Parser parser = new Parser(scanner);
                        parser.sb = sb;
                        parser.variables = variables;
                        parser.variableTypes = variableTypes;
                        parser.foreachStack = foreachStack;
                        parser.Parse();
                        stream.Close();
                    }
                }
            }

            // If no tag was processed, end is still 0; -1 makes the remaining text start at index
            // 0.
            if (end == 0)
                end = -1;

            //输出剩余的文本
            html = text.Substring(end + 1).Replace("\"", "\"\"");
            // Unlike the earlier chunks, AppendLine places a line break inside the verbatim
            // literal before and after the trailing text, so those breaks become part of the
            // output.
            sb.AppendLine("\t\tsb.Append(@\"");
            sb.AppendLine(html);
            sb.AppendLine("\");");
            return sb.ToString();
        }

        /// <summary>
        /// 根据程序集列表与C#代码编译代码并返回模板处理接口
        /// </summary>
        private static ICompiledTemplate CompileCode(IList<string> references, string code)
        {
            CSharpCodeProvider provider = new CSharpCodeProvider();

            CompilerParameters options = new CompilerParameters();

            //生成类库
            options.GenerateExecutable = false;
            //构建一个类型为 System.CodeDom.Compiler.CompilerParameters 的编译器参数对象。
            options.GenerateInMemory = true;

            //如果编译遇到错误: 遇到警告不会将它视为错误，生成可执行文件
            options.TreatWarningsAsErrors = false;
            //添加对 mscorlib 的引用
            options.ReferencedAssemblies.Add("mscorlib.dll");

            // References this assembly so the generated class can resolve
            // HttpServer.Templates.Impl.BaseCompiledTemplate.
            options.ReferencedAssemblies.Add(Assembly.GetExecutingAssembly().Location);

            foreach (string s in references)
            {
                // Paths collected by AddAssemblies end in ".dll" and pass through
                // ResolveAssemblyName unchanged.
                options.ReferencedAssemblies.Add(ResolveAssemblyName(s));
            }
            //编译代码内容
            CompilerResults results = provider.CompileAssemblyFromSource(options, code);

            //报错，打印异常信息
            if (results.Errors.Count > 0)
            {
                // All compiler errors are joined and written to the console; returning null makes
                // Render return null.
                string errors = string.Empty;
                foreach (CompilerError error in results.Errors)
                {
                    errors += error.FileName + Environment.NewLine;
                    errors += "line " + error.Line + Environment.NewLine;
                    errors += "error " + error.ErrorNumber + ": " + error.ErrorText + Environment.NewLine;
                }
                Console.WriteLine(errors);
                return null;
            }
            //编译成功
            Assembly compiledAsm = results.CompiledAssembly;

            // Active only while the compiled assembly's types are enumerated and instantiated.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);

            try
            {
                Type[] types = compiledAsm.GetTypes();
                if (types != null)
                {
                    foreach (Type type in types)
                    {
                        // The interface is matched by name, and the first matching type is
                        // returned; the generated BuiltTemplate is that class.
                        if (type.GetInterface("ICompiledTemplate") != null)
                        {
                            // Uses the parameterless constructor that BuildTemplate always emits.
                            return (ICompiledTemplate)Activator.CreateInstance(type);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BosMonLog.WriteLine(LogSeverity.Error, "SmartyEngine", "Render",
                                    "error " + ex.ToString());
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
            }

            // Reached when no type matches or when loading or constructing the type throws.
            return null;
        }

        /// <summary>
        /// 从当前应用程序域已加载的程序集中查找所需的程序集
        /// </summary>
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Only an exact full-name match among already loaded assemblies is returned; null lets
            // the runtime carry on with its own resolution.
            AppDomain domain = sender as AppDomain;

            Assembly[] assemblies = domain.GetAssemblies();
            for (int i = 0; i < assemblies.Length; i++)
            {
                Assembly asm = assemblies[i];
                if (asm.FullName == args.Name)
                {
                    return asm;
                }
            }
            return null;
        }

        /// <summary>
        /// 将程序集名称解析为程序集文件路径
        /// </summary>
        private static string ResolveAssemblyName(string name)
        {
            // A name ending in ".dll" is returned as given, whether it is an absolute or a
            // relative path.
            if (name.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
            {
                return name;
            }

            // Otherwise the name is matched case-insensitively against the file names of loaded
            // assemblies that have a location on disk.
            name = name.ToLower();
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!IsInMemoryAssembly(asm) && Path.GetFileNameWithoutExtension(asm.Location).ToLower().Equals(name))
                {
                    return asm.Location;
                }
            }

            // Checks whether the fourth character from the end is a dot: "foo.exe" is kept and
            // "foo" becomes "foo.dll". Names shorter than four characters make Substring throw.
            string extension = name.Substring(name.Length - 4, 1);
            if (!extension.Equals("."))
            {
                name += ".dll";
            }
            // Relative names are resolved against the current working directory.
            return Path.GetFullPath(name);
        }

        /// <summary>
        /// 判断程序集是否只存在于内存中
        /// </summary>
        private static bool IsInMemoryAssembly(Assembly assembly)
        {
            // An assembly is treated as in-memory when its manifest module name starts with "<";
            // such assemblies are skipped above because they have no file location.
            return assembly.ManifestModule.Name.StartsWith("<");
        }
        #endregion

        #region Type helpers
        /// <summary>
        /// Gains access to a dot delimited property.
        /// </summary>
        /// <param name="types">A dictionary where the key is a type's name.</param>
        /// <param name="name">Dot delimited name. For example "name.LastName"</param>
        /// <returns></returns>
        public static Type GetInnerType(IDictionary<string, Type> types, string name)
        {
            // The first segment is looked up in the dictionary and the rest is resolved through
            // fields: "user.Address.City" gives types["user"], then field Address, then the type
            // of field City. Without a dot, the variable's element type is returned instead, via
            // GetInnerType(Type).
            int index = -1;
            //查找second.in中的符号"."
            if ((index = name.IndexOf('.')) >= 0)
            {
                string name1 = name.Substring(0, index);
                string name2 = name.Substring(index + 1);
                Type type = types[name1];
                return GetInnerType(type, name2);
            }
            else
            {
                return GetInnerType(types[name]);
            }
        }

        /// <summary>
        /// Gains access to a dot delimited property.
        /// </summary>
        /// <param name="type">parent type</param>
        /// <param name="name">Dot delimited name. For example "name.LastName"</param>
        /// <returns></returns>
        public static Type GetInnerType(Type type, string name)
        {
            int index = -1;
            //查找second.in中的符号"."
            if ((index = name.IndexOf('.')) >= 0)
            {
                string name1 = name.Substring(0, index);
                string name2 = name.Substring(index + 1);
                // Only fields are searched, not properties; a segment that names no public field
                // leaves fi null.
                FieldInfo fi = type.GetField(name1);
                return GetInnerType(fi.FieldType, name2);
            }
            else
            {
                FieldInfo fi = type.GetField(name);
                return fi.FieldType;
            }
        }

        /// <summary>
        /// Gains access to a dot delimited property.
        /// </summary>
        /// <param name="types">A dictionary where the key is a type's name.</param>
        /// <param name="name">Dot delimited name. For example "name.LastName"</param>
        /// <returns></returns>
        public static string GetInnerTypeName(IDictionary<string, Type> types, string name)
        {
            // Same split as GetInnerType, but it returns a type name for use in generated code.
            int index = -1;
            //查找second.in中的符号"."
            if ((index = name.IndexOf('.')) >= 0)
            {
                string name1 = name.Substring(0, index);
                name.Substring(index + 1);
                Type type = types[name1];

                return GetInnerTypeName(type, name.Substring(index + 1));
            }
            else
            {
                return GetInnerTypeName(types[name]);
            }
        }

        public static string GetInnerTypeName(Type type, string name)
        {
            int index = -1;
            //查找second.in中的符号"."
            if ((index = name.IndexOf('.')) >= 0)
            {
                string name1 = name.Substring(0, index);
                name.Substring(index + 1);
                FieldInfo fi = type.GetField(name1);

                return GetInnerTypeName(fi.FieldType, name.Substring(index + 1));
            }
            else
            {
                // At the last segment the field's element type name is returned, whereas
                // GetInnerType(Type, string) returns the field type itself.
                FieldInfo fi = type.GetField(name);
                return GetInnerTypeName(fi.FieldType);
            }
        }

        /// <summary>
        /// Returns an array's element type, or the first generic argument of a constructed generic
        /// type, or object for anything else. List&lt;int&gt; gives Int32 and
        /// Dictionary&lt;string,int&gt; gives String.
        /// </summary>
        public static Type GetInnerType(Type type)
        {
            // special array type
            if (type.IsArray)
            {
                return type.GetElementType();
            }

            // generic type
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                Type[] argumentTypes = type.GetGenericArguments();

                foreach (Type t in argumentTypes)
                {
                    if (t.IsGenericType)
                    {
                        return t;
                    }
                    return t;
                }
            }

            return (new Object().GetType());
        }

        /// <summary>
        /// For an array, returns the element's full name. For a generic type whose first argument
        /// is not generic, returns that argument's full name: List&lt;int&gt; gives "System.Int32".
        /// A generic first argument is written with GetTypeName, so List&lt;List&lt;int&gt;&gt;
        /// gives "List&lt;Int32&gt;". Non-generic types give "System.String".
        /// </summary>
        public static string GetInnerTypeName(Type type)
        {
            // special array type
            if (type.IsArray)
            {
                return type.GetElementType().ToString();
            }

            // generic type
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                StringBuilder sb = new StringBuilder();
                bool first = true;
                foreach (Type t in type.GetGenericArguments())
                {
                    if (!first)
                    {
                        sb.Append(",");
                    }
                    first = false;
                    if (t.IsGenericType)
                    {
                        sb.Append(GetTypeName(t));
                    }
                    else
                    {
                        return t.ToString();
                    }
                }
                return sb.ToString();
            }

            return "System.String";
        }

        /// <summary>
        /// 取得可用于C#代码的类型名称
        /// </summary>
        public static string GetTypeName(Type type)
        {
            string name = type.Name;
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(name.Substring(0, name.IndexOf('`')));
                sb.Append("<");
                bool first = true;
                foreach (Type t in type.GetGenericArguments())
                {
                    if (!first)
                    {
                        sb.Append(",");
                    }
                    first = false;
                    sb.Append(GetTypeName(t));
                }
                sb.Append(">");
                return sb.ToString();
            }
            return name;
        }
        #endregion
    }
}
