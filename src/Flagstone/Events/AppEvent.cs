/*
 * Routes application-wide notifications through one static event. Code subscribes with
 * AddAppEventHandler, and any caller raises InvokeAppEvent with an AppEventArgs that carries an
 * AppEventType and a list of affected objects. Every subscriber receives every event, so handlers
 * filter on EventType themselves. The handler chain is static, so it is shared by the whole
 * process.
 */
using System;
using System.Collections.Generic;

namespace Flagstone.Events
{
    public class AppEvent
    {
        #region Data
        public enum AppEventType { None = 0, GridLoaded = 100, FormResult_OK = 1000, FormResult_Cancel = 1001, FormResult_Save = 1002, SelectedIndexChanged = 2000,
                                    ProgressUpdated = 3000 };
        #endregion Data
            
        #region Events

           // define delegate handler
            public delegate void AppEventHandler(object sender, AppEventArgs e);

            // define event handler

            private static event AppEventHandler AppEventHandlers;

            #endregion Events

            #region Constructors

            /// <summary>
            /// private constructor
            /// </summary>
            private AppEvent()
            {
            }

            #endregion Constructors

            #region Add or Remove Event Handler

            public static void AddAppEventHandler(AppEventHandler handler)
            {
                // Delegates combine, so adding the same handler twice makes it run twice per
                // event; each removal takes off one copy.
                AppEventHandlers += handler;
            }

            public static void RemoveAppEventHandler(AppEventHandler handler)
            {
                AppEventHandlers -= handler;
            }

            #endregion Add or Remove Event Handler

            #region Invoke Event
            public static void InvokeAppEvent(object sender, AppEventArgs e)
            {
                // With no subscribers the event field is null, so this check avoids a
                // NullReferenceException. Handlers run synchronously on the caller's thread in
                // subscription order, and an exception from one skips the rest and reaches the
                // caller.
                if (AppEventHandlers != null)
                {
                    AppEventHandlers(sender, e);
                }
            }
            #endregion Invoke Event

            #region Nested Public Class
            public class AppEventArgs : EventArgs
            {
                #region Data Members

                private List<object> _affectedData = new List<object>();
                private AppEventType _eventType;

                public AppEventType EventType
                {
                    get { return _eventType; }
                }

                public object[] AffectedData
                {
                    // Returns a fresh array on each read, so a handler can't change the stored
                    // data through it; AddAffectedData is the way to append.
                    get { return _affectedData.ToArray(); }
                }
                #endregion Data Members

                #region Constructors

                /// <summary>
                /// Copies the items rather than keeping the caller's list, so later changes to that
                /// list don't alter the event; a null list throws when enumerated.
                /// </summary>
                public AppEventArgs(AppEventType eventType, List<object> affectedData)
                {
                    _eventType = eventType;

                    foreach (object obj in affectedData)
                    {
                        _affectedData.Add(obj);
                    }
                }

                public AppEventArgs(AppEventType eventType)
                {
                    _eventType = eventType;
                }

                #endregion Constructors

                #region Public Methods

                public void AddAffectedData(object data)
                {
                    _affectedData.Add(data);
                }

                #endregion Public Methods
            }
            #endregion Nested Public Class
        }
}
