using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace HttpPages.Templates.Coco
{
    /// <summary>
    /// Turns one template tag into C# statements of the template's body (<see cref="sb"/>). The tags:
    /// <c>{$name}</c> and <c>{$name.Member}</c> (output), <c>{foreach from=$list item=x}</c> (or <c>{foreach $list as $x}</c>)
    /// … <c>{/foreach}</c>, <c>{if $name}</c> / <c>{if !$name}</c> / <c>{if $name == "text"}</c> … <c>{/if}</c>.
    /// Variables are looked up when the template runs: in the values it is run with, then in <see cref="Global.Variables"/>;
    /// a dotted name is first taken as a whole key, else as members of its first part.
    /// </summary>
    public class Parser
    {
        public Scanner scanner;
        public Errors errors = new Errors();
        public Token t, la;

        public StringBuilder sb;
        public IDictionary<string, object> variables;
        public IDictionary<string, Type> variableTypes;
        public Stack<string> foreachStack;

        public Parser(Scanner scanner)
        {
            this.scanner = scanner;
        }

        private void Get()
        {
            t = la;
            la = scanner.Scan();
        }

        private void Expect(int n)
        {
            if (la.kind == n) Get(); else errors.SynErr(la.line, la.col, n);
        }

        private void Emit(string code) => sb.Append("\t\t\t").AppendLine(code);

        public void Parse()
        {
            la = new Token { val = string.Empty };
            Get();
            // The tag comes as a member access on a template context: skip to its opening brace.
            while (la.kind != Scanner.OPENTAG && la.kind != Scanner.EOF)
                Get();
            Expect(Scanner.OPENTAG);
            Tag();
            Expect(Scanner.CLOSETAG);
        }

        private void Tag()
        {
            switch (la.kind)
            {
                case Scanner.IDENT:
                    Emit("__output.Append(" + Variable() + ");");
                    break;
                case Scanner.FOREACH:
                    Get();
                    string list = null, item = null;
                    if (la.kind == Scanner.IDENT && la.val.StartsWith("$"))
                    {
                        list = Variable();
                        Expect(Scanner.AS);
                        item = Name();
                    }
                    while (la.kind == Scanner.IDENT || la.kind == Scanner.FROM)
                    {
                        Get();
                        string attribute = t.val;
                        Expect(Scanner.EQUAL);
                        if (attribute == "from") list = Variable();
                        else if (attribute == "item") item = Name();
                        else Get();
                    }
                    if (list == null || item == null) { errors.SemErr("foreach needs a list and an item"); return; }
                    foreachStack.Push(item);
                    Emit("foreach (object __it_" + item + " in HttpPages.Templates.Coco.Parser.Items(" + list + ")) {");
                    break;
                case Scanner.FOREACHELSEEND:
                case Scanner.IFEND:
                    if (la.kind == Scanner.FOREACHELSEEND && foreachStack.Count > 0) foreachStack.Pop();
                    Get();
                    Emit("}");
                    break;
                case Scanner.IFSTART:
                    Get();
                    bool not = la.kind == Scanner.NOT;
                    if (not) Get();
                    string value = Variable();
                    if (la.kind == Scanner.EQUALTEST || la.kind == Scanner.NOTEQUAL)
                    {
                        string op = la.kind == Scanner.EQUALTEST ? "==" : "!=";
                        Get();
                        Expect(Scanner.STRING);
                        Emit("if (" + (not ? "!" : "") + "(Convert.ToString(" + value + ") " + op + " \"" + t.val.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\")) {");
                    }
                    else
                        Emit("if (" + (not ? "!" : "") + "HttpPages.Templates.Coco.Parser.IsTrue(" + value + ")) {");
                    break;
                default:
                    errors.SynErr(la.line, la.col, Scanner.IDENT);
                    break;
            }
        }

        /// <summary>A name after "item=" or "as" ($ optional).</summary>
        private string Name()
        {
            Expect(Scanner.IDENT);
            return t.val.TrimStart('$');
        }

        /// <summary>The code that reads a variable ($name{.member}) when the template runs.</summary>
        private string Variable()
        {
            Expect(Scanner.IDENT);
            string root = t.val.TrimStart('$');
            var path = new StringBuilder(root);
            while (la.kind == Scanner.DOT)
            {
                Get();
                Get();
                path.Append('.').Append(t.val);
            }
            string members = path.ToString().Substring(root.Length).TrimStart('.');
            if (foreachStack.Contains(root))
                return "HttpPages.Templates.Coco.Parser.Member(__it_" + root + ", \"" + members + "\")";
            return "HttpPages.Templates.Coco.Parser.Value(__vars, \"" + path + "\")";
        }

        /// <summary>The value of a variable: the whole dotted name as a key, else the members of its first part.</summary>
        public static object Value(IDictionary<string, object> vars, string path)
        {
            object value;
            if (TryGet(vars, path, out value))
                return value;
            int dot = path.IndexOf('.');
            if (dot < 0 || !TryGet(vars, path.Substring(0, dot), out value))
                return null;
            return Member(value, path.Substring(dot + 1));
        }

        private static bool TryGet(IDictionary<string, object> vars, string key, out object value)
        {
            value = null;
            return (vars != null && vars.TryGetValue(key, out value)) || Global.Variables.TryGetValue(key, out value);
        }

        /// <summary>Follows dotted members (properties, fields or dictionary keys); a missing one gives null.</summary>
        public static object Member(object value, string path)
        {
            if (string.IsNullOrEmpty(path))
                return value;
            foreach (string name in path.Split('.'))
            {
                if (value == null)
                    return null;
                if (value is IDictionary dictionary)
                {
                    value = dictionary.Contains(name) ? dictionary[name] : null;
                    continue;
                }
                Type type = value.GetType();
                PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                FieldInfo field = property == null ? type.GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) : null;
                value = property != null ? property.GetValue(value, null) : field?.GetValue(value);
            }
            return value;
        }

        public static IEnumerable Items(object value)
        {
            return value as IEnumerable ?? new object[0];
        }

        /// <summary>False for null, false, an empty text and an empty list.</summary>
        public static bool IsTrue(object value)
        {
            if (value == null)
                return false;
            if (value is bool b)
                return b;
            if (value is string s)
                return s.Length > 0;
            if (value is IEnumerable list)
                return list.GetEnumerator().MoveNext();
            return true;
        }
    }
}
