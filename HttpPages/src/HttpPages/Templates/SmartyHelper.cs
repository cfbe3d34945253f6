/*
 * Tracks nested template foreach loops and exposes each loop's index, iteration, first, last and
 * total. Enter opens a loop, Next steps it and Leave closes it, each acting on the innermost open
 * loop through a stack. Named loops can also be read back with Get.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace HttpPages.Templates {
	public class SmartyHelper {
		private SmartyForeach _foreach = new SmartyForeach();

		public SmartyForeach ForEach {
			get { return _foreach; }
		}

		public class SmartyForeach {
			private Dictionary<string, LoopState> _namedLoops = new Dictionary<string, LoopState>();
			private Stack<LoopState> _loops = new Stack<LoopState>();

			public void Enter(string name, object item) {
				int total;
				// A null item throws NullReferenceException here.
				Type type = item.GetType();
				if(type.IsArray) {
					// Arrays report their size through a property whose name comes from the
					// embedded string table.
					total = (int)type.GetProperty(EmbeddedStringTable.GetString(303068250)).GetValue(item, null);
				} else {
					// Other types are asked for a second named property; without it total is 0, so
					// that loop never reports last.
					PropertyInfo countProperty = type.GetProperty(EmbeddedStringTable.GetString(303068247));
					if(countProperty != null) {
						total = (int)countProperty.GetValue(item, null);
					} else {
						total = 0;
					}
				}

				LoopState state = new LoopState(total);
				if(!string.IsNullOrEmpty(name)) {
					// A repeated name replaces the earlier entry, and Leave never removes named
					// entries, so Get still returns a closed loop.
					_namedLoops[name] = state;
				}
				_loops.Push(state);
			}

			public Item Get(string name) {
				// Throws KeyNotFoundException for a name never passed to Enter.
				return _namedLoops[name];
			}

			public void Next() {
				// On an empty stack, Next and Leave throw InvalidOperationException.
				_loops.Peek().Advance();
			}

			public void Leave() {
				_loops.Pop();
			}

			internal sealed class LoopState : Item {
				private int _index;
				private int _iteration;
				private bool _first;
				private bool _last;
				private int _total;

				public LoopState(int total) {
					_first = true;
					_last = total == 1;
					_index = 0;
					_iteration = 1;
					_total = total;
				}

				public int index {
					get { return _index; }
				}

				public int iteration {
					get { return _iteration; }
				}

				public bool first {
					get { return _first; }
				}

				public bool last {
					get { return _last; }
				}

				public int total {
					get { return _total; }
				}

				/// <summary>
				/// Index never goes past total. Last becomes true on reaching index total-1, e.g.
				/// total 3 after two advances; a one-item loop starts with it set.
				/// </summary>
				public void Advance() {
					if(_index < _total) {
						_index++;
						_iteration++;
						_first = false;
						if(_index == _total - 1) {
							_last = true;
						}
					}
				}
			}

			public interface Item {
				int index { get; }
				int iteration { get; }
				bool first { get; }
				bool last { get; }
				int total { get; }
			}
		}
	}
}
