/*
 * Event arguments that carry one received WebSocket frame. The constructor rejects a null frame
 * through Check.NotNull, and callers can only read the frame afterwards.
 */
using System;
using HttpServer.WebSocket;

namespace HttpServer.Server
{
    public class WebSocketFrameArgs : EventArgs
    {
        #region Members
        private IWebSocketFrame m_frame;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="frame">Received frame</param>
        public WebSocketFrameArgs(IWebSocketFrame frame)
        {
            Check.NotNull(frame, "A WebSocket frame cannot be null.");
            SetFrame(frame);
        }
        #endregion

        #region Properties
        public IWebSocketFrame Frame
        {
            get { return m_frame;}
            
        }
        #endregion
        /// <summary>
        /// Private, so the frame can only be set during construction.
        /// </summary>
        private void SetFrame(IWebSocketFrame value)
        {
            m_frame = value;
        }
    }
}
