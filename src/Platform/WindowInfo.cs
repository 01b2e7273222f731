/*
 * Static facade over window queries and actions, backed by one implementation chosen by platform
 * at first use. The macOS player and editor get a desktop version that calls UnityGLExtension, and
 * every other platform gets a stub with fixed answers. When constructed, the desktop version
 * registers a native fullscreen callback. That callback resizes Unity's screen to match, records
 * the mode in PlayerPrefs and, on entering fullscreen, arms a countdown that UpdateMainWindow
 * ticks. UpdateMainWindow therefore has to be called repeatedly for the delayed toggle to happen.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;


namespace Platform
{
	
	public static class WindowInfo
	{
		

		
		static IWindowInfoImpl _impl;
		
		static WindowInfo() {
			// Any platform other than macOS, Windows and Android included, gets the IOSWindowInfo
			// stub.
			if (Application.platform == RuntimePlatform.OSXPlayer || 
			    Application.platform == RuntimePlatform.OSXEditor) {
				_impl = new DesktopWindowInfo();
			} else {
				_impl = new IOSWindowInfo();
			}
		}
		
		public static bool InputTrackingByOtherWindow() {
			return _impl.InputTrackingByOtherWindow();
		}
		
		public static bool IsFullscreen() {
			return _impl.IsFullscreen();
		}
		
		public static void UpdateMainWindow() {
			_impl.UpdateMainWindow();
		}
		
		public static float YDisplacement() {
			return _impl.YDisplacement();
		}
		
		public static void ExitApplication() {
			_impl.ExitApplication();
		}
		
		public static Vector2 GetWindowResolution() {
			return _impl.GetWindowResolution();
		}
		
		public static bool MouseOnWindowHeader() {
			return _impl.MouseOnWindowHeader();
		}
		
		public static bool Miniaturizing() {
			return _impl.Miniaturaizing();
		}
		
		public static void LogMessage(string str) {
			_impl.LogMessage(str);
		}

		/// <summary>
		/// Goes directly to the desktop handler rather than through _impl, so the same code runs
		/// whichever implementation was chosen.
		/// </summary>
		public static void OnFullscreenPrivate(bool fullscreen) {
			DesktopWindowInfo.OnFullscreenPrivate(fullscreen);
		}
		
		interface IWindowInfoImpl {
			
			bool InputTrackingByOtherWindow();
			bool IsFullscreen();
			void ToggleFullscreen();
			void UpdateMainWindow();
			float YDisplacement();
			void ExitApplication();
			Vector2 GetWindowResolution();
			bool MouseOnWindowHeader();
			bool Miniaturaizing();
			void LogMessage(string str);
		}
		
		class DesktopWindowInfo : IWindowInfoImpl {

			const string ExtLib = "UnityGLExtension";
			/// <summary>
			/// Number of UpdateMainWindow calls left before a native fullscreen toggle. Zero means
			/// nothing is pending.
			/// </summary>
			static int shouldToggleFullscreen = 0;
			/// <summary>
			/// Kept in a static field so the delegate handed to native code stays reachable and is
			/// not collected while the native side holds its function pointer.
			/// </summary>
			static OnFullscreenDelegate onFullscreenCallback;

			/// <summary>
			/// Field order must match the native frame layout: two floats of origin, then two of
			/// size.
			/// </summary>
			struct NSRect
			{
				public Vector2 origin;
				public Vector2 size;
			};
			
			delegate void OnFullscreenDelegate(bool fullscreen);
			
			[DllImport (ExtLib)]
			static extern bool __searchWindowsHitTest();
			
			[DllImport (ExtLib)]
			static extern bool __moviesWindowsHitTest();
			
			[DllImport (ExtLib)]
			static extern bool __bookmarksWindowsHitTest();
			
			[DllImport (ExtLib)]
			static extern bool __optionsWindowsHitTest();
			
			[DllImport (ExtLib)]
			static extern bool __sharingWindowsHitTest();
			
			[DllImport (ExtLib)]
			static extern void __toggleFullscreen();

			[DllImport (ExtLib)]
			static extern void __updateMainWindow();
			
			[DllImport (ExtLib)]
			static extern bool __isFullscreen();
			
			[DllImport (ExtLib)]
			static extern void __registerOnFullscreenCallback(OnFullscreenDelegate del);
			
			[DllImport (ExtLib)]
			static extern Single __getYDisplacement();
			
			[DllImport (ExtLib)]
			static extern void __exitApplication();
			
			delegate void OnResizeDelegate(Single width, Single height);
			
			[DllImport (ExtLib)]
			static extern void __registerOnResizeCallback (OnResizeDelegate del);
			
			[DllImport (ExtLib)]
			static extern NSRect __getMainWindowContentFrame();
			
			[DllImport (ExtLib)]
			static extern bool __mouseOnWindowHeader();
			
			[DllImport (ExtLib)]
			static extern bool __isMiniaturazing();
			
			[DllImport (ExtLib)]
			static extern void __SetIsEditor(bool isEditor);

			[DllImport (ExtLib)]
			static extern bool __logMessage(string str);
			
			
			/// <summary>
			/// The callback is registered as soon as WindowInfo's static constructor creates this
			/// object. The native side is also told whether it is running in the editor.
			/// </summary>
			public DesktopWindowInfo() {
				onFullscreenCallback = OnFullscreenPrivate;
				__registerOnFullscreenCallback(onFullscreenCallback);
				__SetIsEditor(Application.platform == RuntimePlatform.OSXEditor);
			}

			private static Vector2 GetWindowResolutionPrivate() {
				NSRect rect = __getMainWindowContentFrame();
				return new Vector2(rect.size.x, rect.size.y);
			}
			#region IWindowInfoImpl implementation
			public bool Miniaturaizing ()
			{
				return __isMiniaturazing();
			}
			
			public Vector2 GetWindowResolution ()
			{
				return GetWindowResolutionPrivate();
			}
			
			/// <summary>
			/// Runs when native code reports a fullscreen change. Screen.SetResolution (windowed in
			/// both branches) and __updateMainWindow run only when Unity's height differs from the
			/// target height. Repeated notifications at the same size therefore change nothing.
			/// </summary>
			public static void OnFullscreenPrivate(bool fullscreen) {
				WindowInfo.LogMessage("OnFullscreenPrivate " + fullscreen);
					if (fullscreen) {
						Resolution r = Screen.currentResolution;
						if (Screen.height != r.height) {
							WindowInfo.LogMessage("Screen.SetResolution " + r.width + " " + r.height);
							Screen.SetResolution(r.width, r.height, false);
							__updateMainWindow ();
						}
					// Arms the countdown: starting from 3, the third following UpdateMainWindow
					// call brings it to 0 and toggles fullscreen.
					shouldToggleFullscreen = 3;
						PlayerPrefs.SetInt("IsLionFullscreen", 1);
						PlayerPrefs.Save();
					} else {
						Vector2 winRes = GetWindowResolutionPrivate();
						// The cast truncates the frame size, so a width of 1279.6 becomes 1279.
						int width = (int)winRes.x;
						int height = (int)winRes.y;
						if (Screen.height != height) {
							WindowInfo.LogMessage("Screen.SetResolution " + width + " " + height);
							Screen.SetResolution(width, height, false);
							__updateMainWindow ();
						}
						PlayerPrefs.SetInt("IsLionFullscreen", 0);
						PlayerPrefs.Save();
					}
				}
				
			public bool MouseOnWindowHeader ()
			{
				return __mouseOnWindowHeader ();
			}
			
			public bool InputTrackingByOtherWindow () {
				// Short-circuit evaluation stops at the first window that reports a hit, so the
				// later hit tests are skipped.
				return __searchWindowsHitTest() || 
					__moviesWindowsHitTest() || 
				__bookmarksWindowsHitTest() || 
				__optionsWindowsHitTest() || 
				__sharingWindowsHitTest();
			}
			
			public bool IsFullscreen ()
			{
				return __isFullscreen();
			}
			
			public float YDisplacement ()
			{
				return __getYDisplacement();
			}
			
			public void UpdateMainWindow ()
			{
				__updateMainWindow();
				// Ticks the countdown once per call and stops at 0, so the toggle fires once each
				// time the countdown is armed.
				if (shouldToggleFullscreen > 0) {
					shouldToggleFullscreen--;
					if (shouldToggleFullscreen == 0) {
						__toggleFullscreen();
					}
				}
			}
			
			public void ToggleFullscreen ()
			{
				__toggleFullscreen();
			}
			
			public void ExitApplication ()
			{
				__exitApplication();
			}
			
			public void LogMessage(string str) {
				__logMessage(str);
			}
			
			#endregion
		}
		
		/// <summary>
		/// Stub for non-desktop platforms. It reports fullscreen, no window overlap or header, zero
		/// displacement, and Unity's screen size as the resolution. Its actions do nothing.
		/// </summary>
		class IOSWindowInfo : IWindowInfoImpl {
			public IOSWindowInfo() {
			}
			#region IWindowInfoImpl implementation
			public bool InputTrackingByOtherWindow ()
			{
				return false;
			}
			
			public bool IsFullscreen ()
			{
				return true;
			}
			
			public void ToggleFullscreen ()
			{
				
			}
			
			public void UpdateMainWindow ()
			{
				
			}
			
			public float YDisplacement ()
			{
				return	0;
			}
			
			public void ExitApplication ()
			{
				
			}
			
			public Vector2 GetWindowResolution ()
			{

				return	new Vector2(Screen.width, Screen.height);
			}
			
			public bool MouseOnWindowHeader ()
			{
				return false;
			}
			
			public bool Miniaturaizing ()
			{
				return false;
			}
			public void LogMessage(string str) {
				
			}
			#endregion
		}
	}
	
}
