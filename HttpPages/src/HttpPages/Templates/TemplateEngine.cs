/*
 * Hands out process-wide ids for compiled templates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.Reflection.Emit;
using System.Web;
using System.Dynamic;

namespace HttpPages.Templates {
	public interface ICompiledTemplate {
		string RunTemplate(IDictionary<String, object> variables);

		Exception Exception { get; }
	}

	public abstract class TemplateEngine {
		static int _templateId = 0;

		/// <summary>
		/// Increment returns the new value, so subtracting 1 yields ids 0, 1, 2 in call order;
		/// concurrent callers each get a distinct id.
		/// </summary>
		public static int CreateTemplateId() {
			return System.Threading.Interlocked.Increment(ref _templateId) - 1;
		}
	}
}
