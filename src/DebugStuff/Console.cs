using UnityEngine;

namespace DebugStuff
{
    /// <summary>
    /// On-screen debug log window that mirrors Unity log output and is shown or hidden with a key.
    /// The log text is static, so Flog can be called without an instance and the text stays shared
    /// across instances.
    /// </summary>
    public class Console : MonoBehaviour
    {
        // A key or combination that will toggle the console
        public KeyCode toggleKey = KeyCode.PageDown;
        /// <summary>
        /// The console starts visible. Update flips this flag each time toggleKey is pressed.
        /// </summary>
        public bool showConsole = true;

        //The console window rectangle
        private Rect consoleRect;

        //The resize handle rectangle
        private Rect resizeHandleRect;

        /// <summary>
        /// Newest entries are kept at the front, because Flog prepends each line.
        /// </summary>
        private static string myLog = "";
        private Vector2 scrollPosition;

        // Flag to track if the console is being resized
        private Vector2 resizeStart = Vector2.zero;

        /// <summary>
        /// This stays null until the first OnGUI call, because GUI.skin can only be read inside
        /// OnGUI.
        /// </summary>
        private GUIStyle consoleStyle;

        private const float ConsoleMargin = 10f;
        private const float ResizeHandleSize = 15f;
        private const float ClearButtonWidth = 100f;

        private void OnEnable()
        {
            // Subscribing in OnEnable and unsubscribing in OnDisable keeps the handler from being
            // attached twice or firing after the component is disabled.
            Application.logMessageReceived += HandleLog;
            // Initial console window position and size
            consoleRect = new Rect(ConsoleMargin, ConsoleMargin, Screen.width / 4, Screen.height / 2);

            // Initial position and size of the resize handle
            resizeHandleRect = new Rect(consoleRect.xMax - ResizeHandleSize, consoleRect.yMax - ResizeHandleSize, ResizeHandleSize, ResizeHandleSize);
        }

        private void OnDisable()
        {
            Application.logMessageReceived -= HandleLog;
        }

        /// <summary>
        /// Every Unity log goes through Flog with the Standard alert type, so Unity warnings and
        /// errors get no prefix here. The stack trace and log type are dropped.
        /// </summary>
        private void HandleLog(string logString, string stackTrace, LogType logType)
        {
            Flog(logString);
        }

        public enum AlertType { Standard, Warning, Fatal }

        /// <summary>
        /// Adds one line to the shared log. Warning and Fatal lines get a bracketed prefix, and
        /// Standard lines get none.
        /// </summary>
        public static void Flog(string logString, AlertType alertType = AlertType.Standard)
        {
            string prefix = "";

            switch (alertType)
            {
                case AlertType.Warning:
                    {
                        prefix = "[Warning] ";
                        break;
                    }
                case AlertType.Fatal:
                    {
                        prefix = "[Fatal] ";
                        break;
                    }
            }

            // Prepending puts the newest line at the top of the text area without having to
            // scroll.
            myLog = prefix + logString + "\n" + myLog;
            // When the log grows past 5000 characters, only its first 4000 are kept. That is the
            // newest part, so the oldest lines are dropped. For example, 5010 characters are cut
            // to 4000, which leaves room for roughly another 1000 characters before the next cut.
            if (myLog.Length > 5000) myLog = myLog.Substring(0, 4000);
        }

        private void SetConsoleStyle()
        {
            // Adjust the font size as needed
            consoleStyle = new GUIStyle(GUI.skin.textArea)
            {
                fontSize = 22 // Example font size
            };
        }

        void Update()
        {
            if (Input.GetKeyDown(toggleKey))
                showConsole = !showConsole;
        }

        void OnGUI()
        {
            // While hidden, no window is drawn and resize input is not handled.
            if (!showConsole) return; // if not showing console, exit here

            // The style is built lazily here rather than in OnEnable, because the GUI skin is only
            // available during OnGUI.
            if (consoleStyle == null)
            {
                SetConsoleStyle();
            }

            // Set the GUI depth to ensure this is drawn in the foreground
            GUI.depth = 1;

            // Draw the main console window
            consoleRect = GUI.Window(0, consoleRect, ConsoleWindow, "Debug Console");

            // Handle mouse down event for starting console resize
            if (Event.current.type == EventType.MouseDown && resizeHandleRect.Contains(Event.current.mousePosition))
            {
                // Start resizing
                resizeStart = Event.current.mousePosition;
                // Consuming the mouse-down stops other GUI controls from also reacting to the
                // press on the handle.
                Event.current.Use();
            }

            // Resize the console when dragging the resize handle
            if (Event.current.type == EventType.MouseDrag && resizeStart != Vector2.zero)
            {
                // Resize the console width and height based on the mouse movement
                consoleRect.width += Event.current.mousePosition.x - resizeStart.x;
                // The size grows by the mouse movement since the last drag event. Resetting
                // resizeStart afterwards makes each step relative to the previous one. For
                // example, a move from x 100 to x 130 adds 30 to the width.
                consoleRect.height += Event.current.mousePosition.y - resizeStart.y;
                resizeStart = Event.current.mousePosition;
            }
            if (Event.current.type == EventType.MouseUp)
                resizeStart = Vector2.zero;

            // Update the position of the resize handle relative to the console window
            resizeHandleRect.x = consoleRect.xMax - ResizeHandleSize;
            // The handle follows the window's bottom-right corner after any drag or resize.
            resizeHandleRect.y = consoleRect.yMax - ResizeHandleSize;
        }

        /// <summary>
        /// Draws the window body. GUI.DragWindow comes last so that the Clear button and the scroll
        /// view get mouse input before the rest of the window acts as a drag area.
        /// </summary>
        void ConsoleWindow(int windowID)
        {
            GUILayout.BeginHorizontal();

            if (GUILayout.Button("Clear", GUILayout.Width(ClearButtonWidth)))
                myLog = "";

            GUILayout.EndHorizontal();

            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            GUILayout.TextArea(myLog);
            GUILayout.EndScrollView();

            // Allow the window to be draggable
            GUI.DragWindow();
        }

    }
}
