/*
 * Holds a window's persisted layout (title, location, size, z-position, window state and a numeric
 * id), mirrored between fields and a configuration storage under short keys. Property setters
 * update the field and immediately pass the value to WriteIfNotNull, while ReadConfiguration and
 * WriteConfiguration move all values at once, each calling the base class first. ReadConfiguration
 * repairs bad stored values: negative sizes fall back to the default, unknown window states become
 * Normal, and a non-positive id is replaced with a fresh UID that is written back. The int and
 * string variable lists declare each key's default for the base class.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BosMon.Prefs
{
    public class BosMonFormConfiguration : BosMonConfiguration
    {
        #region internals
        private const string CFG_TITLE  = "title";
        private const string CFG_ID     = "id";
        private const string CFG_POSX   = "posx";
        private const string CFG_POSY   = "posy";
        private const string CFG_STATE  = "state";
        private const string CFG_WIDTH  = "width";
        private const string CFG_HEIGHT = "height";
        private const string CFG_POSZ   = "posz";

        private int               m_id;
        private string            m_windowTitle;
        private Point             m_windowLocation;
        private Size              m_windowSize;
        private int               m_posZ;
        private FormWindowState   m_windowState;

        /// <summary>
        /// Default placement used by the parameterless constructor, by ReadConfiguration for
        /// negative sizes, and as the declared defaults in IntVariables.
        /// </summary>
        protected readonly Point DEFAULT_FRM_POS  = new Point(30, 30);
        protected readonly Size  DEFAULT_FRM_SIZE = new Size(300, 300);

        #endregion
        #region ctor

        /// <summary>
        /// Builds a detached configuration with defaults and a new UID; the storage constructor
        /// below sets none of these fields itself.
        /// </summary>
        public BosMonFormConfiguration()
        {
            m_windowTitle   = this.DefaultWindowTitle;
            m_windowLocation = this.DEFAULT_FRM_POS;
            m_windowSize     = this.DEFAULT_FRM_SIZE;
            m_id             = Utils.Misc.CreateUID();
        }

        public BosMonFormConfiguration(IBosMonConfigurationStorage storage) : base(storage) {}

        #endregion
        #region properties

        /// <summary>
        /// Each set writes both posx and posy, so the two stored coordinates come from the same
        /// Point.
        /// </summary>
        public virtual Point WindowLocation {
            get 
            {
                return this.m_windowLocation; 
            }
            set 
            {
                this.m_windowLocation = value;
                this.WriteIfNotNull(CFG_POSX, value.X);
                this.WriteIfNotNull(CFG_POSY, value.Y);
            }
        }

        public virtual Size WindowSize
        {
            get
            {
                return this.m_windowSize;
            }
            set
            {
                this.m_windowSize = value;
                this.WriteIfNotNull(CFG_WIDTH , value.Width);
                this.WriteIfNotNull(CFG_HEIGHT, value.Height);
            }
        }

        public virtual string WindowTitle
        {
            get
            {
                return this.m_windowTitle;
            }
            set
            {
                this.m_windowTitle = value;
                this.WriteIfNotNull(CFG_TITLE, value);
            }
        }


        public virtual FormWindowState WindowState
        {
            get
            {
                return this.m_windowState;
            }
            set
            {
                this.m_windowState = value;
                this.WriteIfNotNull(CFG_STATE, (int)this.m_windowState);
            }
        }
        
        public virtual int PosZ
        {
            get
            {
                return this.m_posZ;
            }
            set
            {
                this.m_posZ = value;
                this.WriteIfNotNull(CFG_POSZ, value);
            }
        }

        public virtual int Id
        {
            get
            {
                return this.m_id;
            }
            set
            {
                this.m_id = value;
                this.WriteIfNotNull(CFG_ID, value);
            }
        }

        public virtual string DefaultWindowTitle {
            get 
            {
                return "unbenannt";
            }
        }

        #endregion
        #region public 


        /// <summary>
        /// Copy all data from configuration
        /// </summary>
        public virtual void Import(BosMonFormConfiguration configuration, bool withTitle)
        {
            // The storage is told to suspend saving while the setters below each write their keys.
            // The finally block resumes it even if copying throws, for example when configuration
            // is null.
            var storage = this.Storage;
            if(storage != null)
                storage.SuspendSave();
            try
            {
                this.WindowSize     = configuration.WindowSize;
                this.WindowLocation = configuration.WindowLocation;
                this.WindowState    = configuration.WindowState;
                this.PosZ           = configuration.PosZ;
                // The source's id is copied as well, so afterwards the two configurations share
                // one id.
                this.Id             = configuration.Id;
                if (withTitle)
                    this.WindowTitle    = configuration.WindowTitle;
            }
            finally
            {
                if (storage != null)
                    storage.ResumeSave();
            }

        }


        #endregion
        #region overrides

		/// <summary>
		/// Storage must be set. x and y are taken as stored without range checks, unlike width,
		/// height, state and id.
		/// </summary>
		public override void ReadConfiguration()
		{
			base.ReadConfiguration();
            // Left position
            int x = this.Storage.ReadInteger(CFG_POSX);
            // Top position
            int y = this.Storage.ReadInteger(CFG_POSY);
            // Window location
            this.m_windowLocation = new Point(x, y);
            // Width
            int width  = this.Storage.ReadInteger(CFG_WIDTH);
            // Height
            int height = this.Storage.ReadInteger(CFG_HEIGHT);
            // Only negative values are rejected: a stored width of -1 yields the 300x300 default,
            // while a width of 0 is kept as a zero size.
            if (width < 0 || height < 0) this.m_windowSize = this.DEFAULT_FRM_SIZE;
            else this.m_windowSize = new Size(width, height);
            // Window state
            int state = this.Storage.ReadInteger(CFG_STATE);
            // Accepts exactly Normal (0), Minimized (1) and Maximized (2); any other stored value,
            // such as 7, becomes Normal.
            if (state == (int)FormWindowState.Maximized || state == (int)FormWindowState.Minimized || state == (int)FormWindowState.Normal)
                this.m_windowState = (FormWindowState)state;
            else this.m_windowState = FormWindowState.Normal;

            this.m_posZ = this.Storage.ReadInteger(CFG_POSZ);

            // ID
            this.m_id = this.Storage.ReadInteger(CFG_ID);
            // create UID
            if (this.m_id <= 0)
            {
                // Written back at once so that the next read finds the same id instead of
                // generating another.
                this.m_id = Utils.Misc.CreateUID();
                this.Storage.Write(CFG_ID, this.m_id);
            }
            // Window title
            this.m_windowTitle = this.Storage.ReadString(CFG_TITLE);
		}

        public override void WriteConfiguration()
        {
            base.WriteConfiguration();
            this.Storage.Write(CFG_POSX, this.m_windowLocation.X);
            this.Storage.Write(CFG_POSY, this.m_windowLocation.Y);
            this.Storage.Write(CFG_POSZ, this.m_posZ);
            this.Storage.Write(CFG_WIDTH, this.m_windowSize.Width);
            this.Storage.Write(CFG_HEIGHT, this.m_windowSize.Height);
            this.Storage.Write(CFG_STATE, (int)this.m_windowState);
            this.Storage.Write(CFG_TITLE, this.m_windowTitle ?? "");
            this.Storage.Write(CFG_ID, this.m_id);
        }



        public override TKeyVal<string>[] StringVariables
        {
            get
            {
                // This class's defaults are placed before the base class's in the merged array,
                // and the default title matches DefaultWindowTitle.
                return this.Merge(new TKeyVal<string>[] { new TKeyVal<string>(CFG_TITLE, this.DefaultWindowTitle) }, base.StringVariables);
            }
        }

        public override TKeyVal<int>[] IntVariables
        {
            get
            {
                // The state default 0 is FormWindowState.Normal. The id default calls CreateUID
                // anew on every read of this property.
                return this.Merge(new TKeyVal<int>[] {
                    new TKeyVal<int>(CFG_POSX, this.DEFAULT_FRM_POS.X),
                    new TKeyVal<int>(CFG_POSY, this.DEFAULT_FRM_POS.Y),
                    new TKeyVal<int>(CFG_POSZ, 0),
                    new TKeyVal<int>(CFG_WIDTH, this.DEFAULT_FRM_SIZE.Width),
                    new TKeyVal<int>(CFG_HEIGHT, this.DEFAULT_FRM_SIZE.Height),
                    new TKeyVal<int>(CFG_STATE, 0),
                    new TKeyVal<int>(CFG_ID, Utils.Misc.CreateUID())
                }, base.IntVariables);
            }
        }


        #endregion




    }
    
}
