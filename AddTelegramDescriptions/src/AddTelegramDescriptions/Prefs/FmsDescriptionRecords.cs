/*
 * Gathers the six FMS description collections (FZG, OKZ, LKZ, BOS, direction, status). Each
 * collection is built with a reference back to this object, so that adding an entry in one
 * collection can reach another collection. The Get methods split a 32-bit key into shifted parts,
 * query each collection and bundle the results into an FmsDescription. The FZG, OKZ, LKZ and
 * status collections create a missing entry when it is looked up. Modified, Clear and the
 * OnModified event are passed on to the child collections, and subclasses supply loading,
 * refreshing and saving.
 */
using BosMon.Data.Descriptions;
using System;
using System.Windows.Forms;

namespace AddTelegramDescriptions.Prefs
{
    internal abstract class FmsDescriptionRecords
    {
        public abstract int LoadRecords();

        public abstract int RefreshRecords();

        public abstract int SaveRecords();

        public FmsDescriptionRecords(AddTelegramDescriptionsHelper addTelegramDescriptionsHelper)
        {
            m_addTelegramDescriptionsHelper = addTelegramDescriptionsHelper;

            // Each child gets this instance. FmsFzgRecords.Add reads OkzRecords through it, and
            // FmsOkzRecords.Add reads LkzRecords through it, so every child must exist before any
            // Get runs.
            m_fzgRecords = new FmsFzgRecords(this);
            m_okzRecords = new FmsOkzRecords(this);
            m_lkzRecords = new FmsLkzRecords(this);
            m_bosRecords = new FmsBosRecords(this);
            m_directionRecords = new FmsDirectionRecords(this);
            m_statusRecords = new FmsStatusRecords(this);
        }

        public AddTelegramDescriptionsHelper AddTelegramDescriptionsHelper { get { return m_addTelegramDescriptionsHelper; } }

        public virtual FmsFzgRecords FzgRecords { get { return m_fzgRecords; } }

        public virtual FmsOkzRecords OkzRecords { get { return m_okzRecords; } }

        public virtual FmsLkzRecords LkzRecords { get { return m_lkzRecords; } }

        public virtual FmsBosRecords BosRecords { get { return m_bosRecords; } }

        public virtual FmsStatusRecords StatusRecords { get { return m_statusRecords; } }

        public virtual FmsDirectionRecords DirectionRecords { get { return m_directionRecords; } }

        public virtual bool Modified
        {
            // True when any of five collections reports a change; the direction collection is not
            // consulted.
            get { return m_fzgRecords.Modified || m_bosRecords.Modified || m_lkzRecords.Modified || m_okzRecords.Modified || m_statusRecords.Modified; }
            // Only false has an effect: it resets the same five flags. Assigning true does
            // nothing.
            set { if (!value) m_fzgRecords.Modified = m_bosRecords.Modified = m_lkzRecords.Modified = m_okzRecords.Modified = m_statusRecords.Modified = false; }
        }

        /// <summary>
        /// A handler added here is attached to all six child collections, so a change in any of
        /// them raises it. To detach it from all six, remove the same delegate.
        /// </summary>
        public event EventHandler<DescriptionsModifiedEventArgs> OnModified
        {
            add
            {
                m_bosRecords.OnModified += value;
                m_directionRecords.OnModified += value;
                m_fzgRecords.OnModified += value;
                m_lkzRecords.OnModified += value;
                m_okzRecords.OnModified += value;
                m_statusRecords.OnModified += value;
            }
            remove
            {
                m_bosRecords.OnModified -= value;
                m_directionRecords.OnModified -= value;
                m_fzgRecords.OnModified -= value;
                m_lkzRecords.OnModified -= value;
                m_okzRecords.OnModified -= value;
                m_statusRecords.OnModified -= value;
            }
        }

        /// <summary>
        /// The FZG collection's flag is reported for the whole set.
        /// </summary>
        public bool TrackModifications { get { return m_fzgRecords.InternalTrackModifications; } }

        /// <summary>
        /// Empties five collections; the direction collection is not cleared here.
        /// </summary>
        public virtual void Clear()
        {
            m_fzgRecords.Clear();
            m_okzRecords.Clear();
            m_lkzRecords.Clear();
            m_bosRecords.Clear();
            m_statusRecords.Clear();
        }

        /// <summary>
        /// Resolves only the address parts of a key. For key 0x12345678, FZG gets 0x12345678, OKZ
        /// gets 0x1234, LKZ gets 0x12 and reduces it to 0x2, and BOS gets 0x1. Status and direction
        /// stay unset.
        /// </summary>
        public virtual FmsDescription Get(UInt32 key)
        {
            /* DESCRIPTION FZG */
            FmsFzgDescription _fzg = FzgRecords.Get(key);

            /* DESCRIPTION OKZ */
            FmsOkzDescription _okz = m_okzRecords.Get(key >> 16);

            /* DESCRIPTION LKZ */
            FmsLkzDescription _lkz = m_lkzRecords.Get(key >> 24);

            /* DESCRIPTION BOS */
            FmsBosDescription _bos = m_bosRecords.Get(key >> 28);

            return new FmsDescription()
            {
                FmsFzgDescription = _fzg,
                FmsOkzDescription = _okz,
                FmsLkzDescription = _lkz,
                FmsBosDescription = _bos
            };
        }

        /// <summary>
        /// The status key packs key bits 28-31 into bits 8-11, the status nibble into bits 4-7 and
        /// info bit 1 into bit 0. For key 0x12345678, status 3 and info 0x02: (0x123 &amp; 0xF00) =
        /// 0x100, 3&lt;&lt;4 = 0x30 and the direction bit is 1, giving 0x131. The direction
        /// collection receives 1.
        /// </summary>
        public virtual FmsDescription Get(UInt32 key, UInt32 status, UInt32 info) /* info: DD XX ZZ SS */
        {
            /* DESCRIPTION FZG */
            FmsFzgDescription _fzg = m_fzgRecords.Get(key);

            /* DESCRIPTION STATUS */
            FmsStatusDescription _status = m_statusRecords.Get(((key >> 20) & 0xF00) | ((status & 0xF) << 4) | ((info >> 1) & 0x01));

            /* DESCRIPTION DIRECTION */
            FmsDirectionDescription _direction = m_directionRecords.Get((info >> 1) & 0x01);

            /* DESCRIPTION OKZ */
            FmsOkzDescription _okz = m_okzRecords.Get(key >> 16);

            /* DESCRIPTION LKZ */
            FmsLkzDescription _lkz = m_lkzRecords.Get(key >> 24);

            /* DESCRIPTION BOS */
            FmsBosDescription _bos = m_bosRecords.Get(key >> 28);

            return new FmsDescription()
            {
                FmsStatusDescription = _status,
                FmsDirectionDescription = _direction,
                FmsFzgDescription = _fzg,
                FmsOkzDescription = _okz,
                FmsLkzDescription = _lkz,
                FmsBosDescription = _bos
            };
        }

        /// <summary>
        /// Parses hex: the first eight characters of key, and all of status and info. Status is
        /// masked to its low nibble. A key shorter than eight characters makes Substring throw, and
        /// non-hex text makes Convert throw.
        /// </summary>
        public virtual FmsDescription Get(string key, string status, string info)
        {
            UInt32 _key = Convert.ToUInt32(key.Substring(0, 8), 16);
            UInt32 _status = Convert.ToUInt32(status, 16);
            UInt32 _info = Convert.ToUInt32(info, 16);

            return Get(_key, _status & 0xf, _info);
        }

        private FmsFzgRecords m_fzgRecords;
        private FmsOkzRecords m_okzRecords;
        private FmsLkzRecords m_lkzRecords;
        private FmsBosRecords m_bosRecords;
        private FmsDirectionRecords m_directionRecords;
        private FmsStatusRecords m_statusRecords;
        private AddTelegramDescriptionsHelper m_addTelegramDescriptionsHelper;
    }
}
