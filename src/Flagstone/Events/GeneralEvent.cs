/*
 * Follows the same static publish/subscribe pattern as AppEvent but has no event type. Subscribers
 * are added or removed through static methods, InvokeGeneralEvent calls them all synchronously,
 * and GeneralEventArgs carries an untyped list of objects. The constructor is protected, so the
 * class can be derived from but not created directly. Its only state is the one static handler
 * chain.
 */
using System;
using System.Collections.Generic;

namespace Flagstone.Events
{
    public class GeneralEvent
    {
        #region Events

        // define delegate handler

        public delegate void GeneralEventHandler(object sender, GeneralEventArgs e);

        // define event handler

        private static event GeneralEventHandler _generalEventHandler;

        #endregion Events

        #region Constructors

        /// <summary>
        /// protected constructor
        /// </summary>
        protected GeneralEvent()
        {
        }

        #endregion Constructors

        #region Add or Remove Event Handler

        public static void AddGeneralEventHandler(GeneralEventHandler handler)
        {
            _generalEventHandler += handler;
        }

        public static void RemoveGeneralEventHandler(GeneralEventHandler handler)
        {
            _generalEventHandler -= handler;
        }

        #endregion Add or Remove Event Handler

        #region Invoke Event
        public static void InvokeGeneralEvent(object sender, GeneralEventArgs e)
        {
            // Null means no handler is subscribed, and calling it then would throw.
            if (_generalEventHandler != null)
            {
                _generalEventHandler(sender, e);
            }
        }
        #endregion Invoke Event

        #region Nested Public Class
        public class GeneralEventArgs : EventArgs
        {
            #region Data Members

            private List<object> _eventData = new List<object>();

            public object[] EventData
            {
                get { return _eventData.ToArray(); }
            }
            #endregion Data Members

            #region Constructors

            /// <summary>
            /// Items are copied one by one, so the args don't share the caller's list; EventData
            /// likewise hands out a new array on each read.
            /// </summary>
            public GeneralEventArgs(List<object> eventData)
            {
                foreach (object obj in eventData)
                {
                    _eventData.Add(obj);
                }
            }

            public GeneralEventArgs()
            {
            }

            #endregion Constructors

            #region Public Methods

            public void AddEventData(object data)
            {
                _eventData.Add(data);
            }

            #endregion Public Methods
        }
        #endregion Nested Public Class
    }
}
