/*
 * Keeps one user session's values in memory under a string id, tracking when the session was last
 * used and whether it has changed. Reading a present key and writing any key refresh the access
 * time; writes and Clear also mark the session as updated, while reading a missing key returns
 * null without touching the time.
 */
using HttpServer.Session;
using System;
using System.Collections.Generic;

namespace HttpServer
{
    internal sealed class WebSession : IHttpSession
    {
        private string _id;
        private DateTime _last_access;
        private bool _is_updated;
        private readonly IDictionary<string, object> _properties = new Dictionary<string, object>();

        public WebSession(string id) { _id = id; }

        public string SessionId
        {
            get
            {
                return _id;
            }
        }

		/// <summary>
		/// Replaces the id in place; the stored values stay with the session.
		/// </summary>
		public void SetId(string a)
		{
			this._id = a;
		}

		public object this[string key]
        {
            get
            {
                if (_properties.ContainsKey(key))
                {
                    _last_access = DateTime.Now;
                    return _properties[key];
                }
                return null;
            }
            // Adds a new key or overwrites an existing one, so a key is never stored twice.
            set
            {
                if (_properties.ContainsKey(key))
                    _properties[key] = value;
                else
                    _properties.Add(key, value);

                _is_updated = true;
                _last_access = DateTime.Now;
            }
        }

        public DateTime Accessed
        {
            get
            {
                return _last_access;
            }
            set { _last_access = value; }
        }

        public System.Collections.Generic.IEnumerable<string> Keys
        {
            get
            {
                return _properties.Keys;
            }
        }

        public void Clear()
        {
            _properties.Clear();
            _last_access = DateTime.Now;
            _is_updated = true;
        }
    }
}
