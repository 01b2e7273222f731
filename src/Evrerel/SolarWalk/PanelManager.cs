/*
 * Opens, closes and stacks interface panels one animation at a time, and redirects the device
 * cameras into an offscreen texture for blur while panels are up. Panels are instantiated lazily
 * from prefab paths registered through AddPanelPath and kept in panels by type. Each open pushes
 * onto panelStack and each finished close pops it. A single shiftAnimation drives open/close
 * progress, and any request that arrives while it runs is chained onto its finish handler. Update
 * feeds that progress to the current panel and gathers blur rectangles from every stacked panel
 * for the BlurManager. After a panel closes, a server notification tagged for its type may be
 * shown as an alert.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using Evrerel.Interface;
using Evrerel.Service;

namespace Evrerel.SolarWalk
{
    public class PanelManager : MonoBehaviour, IPanelManager
    {
        /// <summary>
        /// Static, so the launch alert is attempted once per run across all PanelManager instances,
        /// not once per instance.
        /// </summary>
        private static bool _triedToShowLaunchNotification;

        /// <summary>
        /// Parent of every instantiated panel; Open also lays panels out against this object's
        /// Control.
        /// </summary>
        public GameObject parentObject;

        BlurManager blurManager;

        /// <summary>
        /// Loaded panels by type, filled lazily; a missing key or a null value means the panel
        /// still has to be loaded.
        /// </summary>
        Dictionary<PanelType, Panel> panels;
        /// <summary>
        /// Resource paths under Prefabs/Interface, set by AddPanelPath; a type with no entry cannot
        /// be loaded.
        /// </summary>
        Dictionary<PanelType, string> panelPaths;

        /// <summary>
        /// Tag looked up when a panel of that type finishes closing; types with no entry trigger no
        /// notification.
        /// </summary>
        Dictionary<PanelType, string> notificationTags;
        ServerNotificationCenter notificationCenter;

        /// <summary>
        /// Open panels in open order, newest on top; Update walks it from the top down to collect
        /// blur rectangles.
        /// </summary>
        Stack<Panel> panelStack;

        /// <summary>
        /// Panel that receives progress updates; it is null between a close finishing with an empty
        /// stack and the next open, and ShiftCurrent ignores writes during that time.
        /// </summary>
        Panel currentPanel;

        /// <summary>
        /// Set after camera retargeting or an app pause; Update consumes and clears it on the next
        /// frame that has a current panel.
        /// </summary>
        bool forceRedraw;

        /// <summary>
        /// Last seen screen size; because these start at zero, the first Update takes the resize
        /// branch.
        /// </summary>
        float screenWidth;
        float screenHeight;

        /// <summary>
        /// Camera list from the last successful CameraManager lookup.
        /// </summary>
        List<Camera> cameras;

		/// <summary>
		/// Open/close progress: 0 means fully hidden, 1 means fully shown, matching the 0 to 1
		/// animation in Open and 1 to 0 in Close.
		/// </summary>
		float _ShiftCurrent;
        /// <summary>
        /// The single animation used for every open and close transition; it is replaced with a
        /// fresh instance whenever a queued request runs.
        /// </summary>
        AnimatedFloat shiftAnimation = new AnimatedFloat();

        /// <summary>
        /// Duration in seconds of each open or close animation.
        /// </summary>
        public float animationTime = 0.25f;

        public event Action<object, Panel> PanelWillOpen;
        public event Action<object, Panel> PanelDidOpened;
        public event Action<object, Panel> PanelWillClose;
        public event Action<object, Panel> PanelDidClosed;
        public event Action<object, float, Panel> OpenCloseProgressChanged;

        /// <summary>
        /// Looks up CameraManager by name on every call; when it is absent, the list from the last
        /// successful lookup is returned, which is null if no lookup ever succeeded.
        /// </summary>
        List<Camera> DeviceCameras()
        {
            var cameraManager = GameObject.Find("CameraManager");
            if (cameraManager)
                cameras = cameraManager.GetComponent<BaseCameraManager>().DeviceCamerasForBlur;
            return cameras;
        }
		
		/// <summary>
		/// Creates the stack, the panel map, the notification center and the tag map before
		/// InitBlur, because the blur callbacks and Close depend on them. The launch notification
		/// is requested only on the first Start of any instance.
		/// </summary>
		void Start ()
		{
		    panelStack = new Stack<Panel>();
		    if (panels == null)
		    {
		        panels = new Dictionary<PanelType, Panel>();
		    }

            notificationCenter = new ServerNotificationCenter(ApplicationIdentifier, "http://couchdb.notifications.example/app-notifications");
            notificationTags = new Dictionary<PanelType, string>();
            notificationTags[PanelType.Search] = "search";
            notificationTags[PanelType.Info] = "info";
            notificationTags[PanelType.Menu] = "menu";
            notificationTags[PanelType.Store] = "store";
            notificationTags[PanelType.NagScreen] = "nagScreen";

            InitBlur();

            if (!_triedToShowLaunchNotification)
            {
                _triedToShowLaunchNotification = true;
                notificationCenter.TryShowAlert("launch", ShowAlert);
            }

        }
		
        /// <summary>
        /// Concatenation of the two fixed parts below.
        /// </summary>
        string ApplicationIdentifier
        {
            get { return ApplicationIdentifierMain + ApplicationIdentifierSuffix; }
        }

        string ApplicationIdentifierMain
        {
            get
            {
                return "solarwalk-google";
            }
        }

        string ApplicationIdentifierSuffix
        {
            get
            {
                return "-free";
            }
        }

        /// <summary>
        /// Hooks the BlurManager child. Beginning a blur allocates a texture at the display's
        /// rendering resolution with a 24-bit depth buffer, and the cameras are retargeted at end
        /// of frame. Ending a blur restores the cameras immediately.
        /// </summary>
        void InitBlur()
        {
            Debug.Log("Init blur");

            blurManager = transform.Find("BlurManager").GetComponent<BlurManager>();

            blurManager.onBeginBlur += who =>
            {
                var display = Display.main;
                blurManager.screenTexture = new RenderTexture(display.renderingWidth, display.renderingHeight, 24);
                StartCoroutine(SetRenderingTextureCoroutine(blurManager.screenTexture));
            };

            blurManager.onEndBlur += who => 
				SetRenderingTexture(null);
        }

        /// <summary>
        /// Synchronous path used when blur ends. With t null it clears begin, destroys the screen
        /// texture and points every device camera at screenTexture, which is then null. busy stays
        /// true during the switch, so Update leaves needRedraw alone.
        /// </summary>
        void SetRenderingTexture(RenderTexture t)
        {
            blurManager.busy = true;
            if (t == null)
            {
                blurManager.begin = false;
            }

            if (t == null && blurManager.screenTexture != null)
            {
                DestroyImmediate(blurManager.screenTexture);
                blurManager.screenTexture = null;
            }
			
            // Resetting aspect and matrices makes each camera recompute them from its normal
            // parameters for the new target.
            foreach (var camera in DeviceCameras())
            {
                camera.targetTexture = blurManager.screenTexture;
                camera.ResetAspect();
                camera.ResetProjectionMatrix();
                camera.ResetWorldToCameraMatrix();
            }

            blurManager.busy = false;
            // Requests a blur redraw on the next Update frame that has a current panel.
            forceRedraw = true;

            // begin turns true only after the cameras already render into the texture.
            if (t != null)
            {
                blurManager.begin = true;
            }

        }

		/// <summary>
		/// Coroutine used when blur begins. busy stays true across the yield, and begin is set only
		/// once the cameras target t. For a null t, the old texture is detached first and destroyed
		/// only after no camera targets it.
		/// </summary>
		public IEnumerator SetRenderingTextureCoroutine(RenderTexture t)
        {
            blurManager.busy = true;
            if (t == null)
            {
                blurManager.begin = false;
            }

            RenderTexture oldTexture = null;
            if (t == null && blurManager.screenTexture != null)
            {
                oldTexture = blurManager.screenTexture;
                blurManager.screenTexture = null;
            }

            // Waiting for end of frame lets the current frame finish rendering before the cameras
            // switch targets.
            yield return new WaitForEndOfFrame();

            foreach (var camera in DeviceCameras())
            {
                camera.targetTexture = t;
                camera.ResetAspect();
                camera.ResetProjectionMatrix();
                camera.ResetWorldToCameraMatrix();
            }

            blurManager.busy = false;
            forceRedraw = true;

            if (t != null)
            {
                blurManager.begin = true;
            }
            else
            {
                DestroyImmediate(oldTexture);
            }
        }

        /// <summary>
        /// Each frame this advances the shared animation and handles screen resizes; otherwise it
        /// pushes progress and blur rectangles to the BlurManager.
        /// </summary>
        void Update()
        {
            if (shiftAnimation.Processing)
            {
                // The setter forwards the value to listeners, but only while a panel is current.
                ShiftCurrent = shiftAnimation.Update(Time.deltaTime);
            }

            // A resize uses the whole frame. The current panel is resized and the progress re-sent
            // only when no animation is running, blur rectangles are dropped, and the rest of
            // Update waits until the next frame.
            if (screenWidth != Screen.width || screenHeight != Screen.height)
            {
                screenWidth = Screen.width;
                screenHeight = Screen.height;

                if (!shiftAnimation.Processing)
                {
                    if (currentPanel != null)
                        currentPanel.InitSize();
                    // Re-assigning the stored value raises OpenCloseProgressChanged again, so
                    // listeners can lay out for the new size.
                    ShiftCurrent = _ShiftCurrent;
                }

                blurManager.bluredRects = null;

                return;
            }

            if (currentPanel != null)
            {
                // Marks the texture's previous contents as not needed before this frame renders
                // into it.
                if (blurManager.screenTexture)
                    blurManager.screenTexture.DiscardContents();

                currentPanel.UpdateAppearanceProgress(ShiftCurrent);

                List<RectInfo> resultRectInfo = null;
                bool forceRedraw = true;
                // Stack enumeration runs from the top panel down. The rectangles of all stacked
                // panels are concatenated, and the list stays null if none returns any.
                foreach (Panel panel in panelStack)
                {
                    RectInfo[] r = panel.Rects();

                    if (resultRectInfo == null && r != null)
                    {
                        resultRectInfo = new List<RectInfo>();
                    }
                    if (r != null)
                    {
                        resultRectInfo.AddRange(r);
                    }

                    if (panel.NeedRedraw(ShiftCurrent))
                    {
                        forceRedraw = true;
                    }
                }


                // Blur is switched off by passing null when there are no rectangles or when
                // UseBlur is zero or below.
                blurManager.bluredRects = resultRectInfo == null || FeaturesAvailability.UseBlur <= 0 ? null : resultRectInfo.ToArray();

                // needRedraw is not touched while a camera switch is in progress; the member flag
                // is cleared either way, so each request is used once.
                if(!blurManager.busy)
                    blurManager.needRedraw = forceRedraw || this.forceRedraw;
                this.forceRedraw = false;
            }


        }

        /// <summary>
        /// Both pausing and resuming set the flag, so the next frame with a current panel redraws
        /// the blur.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            forceRedraw = true;
        }

        /// <summary>
        /// Eagerly instantiates every registered panel that has a non-null path, applies styles,
        /// and leaves each one inactive with this manager as owner. It does nothing before any path
        /// is registered.
        /// </summary>
        void LoadPanels()
        {
            if (panelPaths == null)
            {
                return;
            }
            foreach (PanelType type in panelPaths.Keys)
            {
                if (panelPaths[type] == null)
                {
                    continue;
                }
                var prefab = Resources.Load("Prefabs/Interface/" + panelPaths[type]);
                Panel panel = ((GameObject)Instantiate(prefab)).GetComponent<Panel>();
                panel.name = Path.GetFileName(panelPaths[type]);
                panel.gameObject.transform.parent = parentObject.transform;
                Utils.ChangeStyleRecursively(panel.transform, Styles.Instance.ColorByKey, Styles.Instance.FontSizeByKey);
                panels[type] = panel;
                panels[type].gameObject.SetActive(false);
                panels[type].Owner = this;
            }
        }

        /// <summary>
        /// Instantiates one panel from its registered path, names it after the last path segment,
        /// parents it under parentObject and leaves it inactive; styling is applied later, in Open.
        /// Without a registered path nothing is loaded.
        /// </summary>
        void LoadPanel(PanelType panelType)
        {
            if (!panelPaths.ContainsKey(panelType))
            {
                return;
            }

            var prefab = Resources.Load("Prefabs/Interface/" + panelPaths[panelType]);
            Panel panel = ((GameObject) Instantiate(prefab)).GetComponent<Panel>();
            panel.name = Path.GetFileName(panelPaths[panelType]);
            panel.gameObject.transform.parent = parentObject.transform;
            panels[panelType] = panel;
            panels[panelType].gameObject.SetActive(false);
            panels[panelType].Owner = this;
        }

        /// <summary>
        /// Registers or replaces the prefab path for a type; a panel that is already loaded is not
        /// reloaded.
        /// </summary>
        public void AddPanelPath(PanelType type, string panelPath)
        {
            if (panelPaths == null)
            {
                panelPaths = new Dictionary<PanelType, string>();
            }
            panelPaths[type] = panelPath;
        }

        /// <summary>
        /// Loads the panel on demand, ignores a panel that is already open, and defers the open
        /// while another transition is running.
        /// </summary>
        public void Open(PanelType panelType)
        {
            if (!panels.ContainsKey(panelType) || panels[panelType] == null)
            {
                LoadPanel(panelType);
                panels[panelType].SetActive(false);
            }

            if (IsOpen(panelType))
            {
                return;
            }

            // The handler is appended to the running animation's OnFinish, so by multicast order
            // it runs after that animation's own DidOpen or DidClose handler. It detaches itself,
            // swaps in a fresh AnimatedFloat and only then opens, so the new OnFinish assignment
            // and StartAnimation act on the new instance rather than the finishing one.
            if (shiftAnimation.Processing)
            {
                AnimatedEntity<float>.OnFinishDelegate onFinish = null;
                AnimatedFloat newShiftAnimation = new AnimatedFloat();

                onFinish = () =>
                {
                    shiftAnimation.OnFinish -= onFinish;
                    shiftAnimation = newShiftAnimation;

                    Open(panels[panelType]);
                };
                shiftAnimation.OnFinish += onFinish;
            }
            else
            {
                Open(panels[panelType]);
            }
        }

        /// <summary>
        /// Opens directly when nothing is open or opening. Otherwise it closes every open panel
        /// first, and the open then takes Open's deferred path if a close animation is still
        /// running.
        /// </summary>
        public void Switch(PanelType panel)
        {
            if (!IsAnyOpen())
            {
                Open(panel);
                return;
            }

            CloseAll();
            Open(panel);
        }

        public void ShowAlert(string title, string text, Action<Button> onAlert)
        {
            ShowAlert(title, text, Localization.Localize("OK"), Localization.Localize("Cancel"), onAlert);
        }

        /// <summary>
        /// A null cancelTitle selects the single-button type; for example, ShowAlert(t, x, "OK",
        /// null, cb) uses AlertOk. Only one alert of either type may be open, so a second call
        /// returns without showing anything or calling back.
        /// </summary>
        public void ShowAlert(string title, string text, string okTitle, string cancelTitle, Action<Button> onAlert)
        {
            if (IsOpen(PanelType.AlertOkCancel) || IsOpen(PanelType.AlertOk)) // no more than one alert allowed
            {
                return;
            }

            PanelType alertType = PanelType.AlertOkCancel;
            if (cancelTitle == null)
                alertType = PanelType.AlertOk;

            if (!panels.ContainsKey(alertType) || panels[alertType] == null)
            {
                LoadPanel(alertType);
            }

            Alert alert = panels[alertType] as Alert;

            alert.Title = title;
            alert.Text = text;
            alert.OkTitle = okTitle;
            alert.CancelTitle = cancelTitle;
            // Runs the caller's handler first, then closes the alert panel.
            alert.OnAlert = delegate (Button who)
            {
                if (onAlert != null)
                {
                    onAlert(who);
                }
                Close(alertType);
            };

            // Same deferral as in Open(PanelType).
            if (shiftAnimation.Processing)
            {
                AnimatedEntity<float>.OnFinishDelegate onFinish = null;
                AnimatedFloat newShiftAnimation = new AnimatedFloat();

                onFinish = () =>
                {
                    shiftAnimation.OnFinish -= onFinish;
                    shiftAnimation = newShiftAnimation;

                    Open(panels[alertType]);
                };
                shiftAnimation.OnFinish += onFinish;
            }
            else
            {
                Open(panels[alertType]);
            }

        }

        /// <summary>
        /// Makes the panel current, pushes it, activates it and lays it out against parentObject's
        /// Control, restyles it, and raises PanelWillOpen before animating. OnFinish is assigned
        /// rather than added, so it replaces any earlier finish handler on shiftAnimation.
        /// </summary>
        void Open(Panel panel)
        {
            currentPanel = panel;
            panelStack.Push(currentPanel);
            currentPanel.gameObject.SetActive(true);
            currentPanel.WillOpen();
            currentPanel.Layout(parentObject.GetComponent<Control>());
            Utils.ChangeStyleRecursively(currentPanel.transform, Styles.Instance.ColorByKey, Styles.Instance.FontSizeByKey);

            OnPanelWillOpen(currentPanel);

            shiftAnimation.OnFinish = () =>
            {
                currentPanel.DidOpen();
                OnPanelDidOpened(currentPanel);
            };
            // Opening animates progress from 0 (hidden) to 1 (shown) over animationTime seconds;
            // with 0.25 it takes a quarter second.
            shiftAnimation.StartAnimation(1.0f, 0.0f, Curve.Linear, animationTime);
        }
		
		/// <summary>
		/// Reads return the last stored progress. Writes are dropped while no panel is current;
		/// otherwise they are stored and broadcast through OpenCloseProgressChanged.
		/// </summary>
		float ShiftCurrent
		{
			get
			{
				return _ShiftCurrent;
            }
            set
            {
                if (currentPanel == null)
                {
                    return;
                }
                _ShiftCurrent = value;
                OnOpenCloseProgressChanged(_ShiftCurrent, this.currentPanel);
            }
        }
 
        /// <summary>
        /// Finds the type registered for this panel instance and closes it; an instance not in
        /// panels is ignored. It goes straight to the animated close, skipping the open check and
        /// deferral of Close(PanelType).
        /// </summary>
        public void Close(Panel panel)
        {
            // find panel, call Close
            foreach (PanelType type in panels.Keys)
            {
                if (panels[type] == panel)
                {
                    Close(panels[type], type);
                    return;
                }
            }
        }

        /// <summary>
        /// Ignores types that are not open, and defers the close the same way Open does while a
        /// transition runs.
        /// </summary>
        public void Close(PanelType panel)
        {
            if (!IsOpen(panel))
            {
                return;
            }

            if (shiftAnimation.Processing)
            {
                AnimatedEntity<float>.OnFinishDelegate onFinish = null;
                AnimatedFloat newShiftAnimation = new AnimatedFloat();

                onFinish = () =>
                {
                    shiftAnimation.OnFinish -= onFinish;
                    shiftAnimation = newShiftAnimation;

                    Close(panels[panel], panel);
                };
                shiftAnimation.OnFinish += onFinish;
            }
            else
            {
                Close(panels[panel], panel);
            }
        }

        /// <summary>
        /// Raises the will-close notifications, then animates. The finish handler deactivates the
        /// panel, pops the stack and makes the next stacked panel current, if there is one.
        /// </summary>
        void Close(Panel panel, PanelType panelType)
        {
            panel.WillClose();
            OnPanelWillClose(panel);

            // Starts from fully shown before animating 1 to 0; the value is set for listeners
            // before the animation takes over.
            ShiftCurrent = 1.0f;

            shiftAnimation.OnFinish = () =>
            {
                panel.DidClose();
                panel.gameObject.SetActive(false);
                OnPanelDidClosed(panel);
                currentPanel = null;

                // The guard matters because Stack.Pop throws on an empty stack.
                if (panelStack.Count != 0)
                    panelStack.Pop();

                // The panel below becomes current and is left at progress 1, shown, so it does
                // not redraw as if animating.
                if (panelStack.Count != 0)
                {
                    currentPanel = panelStack.Peek();
                    shiftAnimation.target = 1.0f;
                    ShiftCurrent = 1.0f;
                }

                // Rectangles are cleared here; Update rebuilds them on the next frame if a panel
                // is still current.
                blurManager.bluredRects = null;

                string tag;
                // Closing a tagged type asks the notification center for an alert. For example,
                // closing Search passes "search", while alert panels have no tag and trigger
                // nothing.
                if (notificationTags.TryGetValue(panelType, out tag))
                {
                    notificationCenter.TryShowAlert(tag, ShowAlert);
                }
            };
            shiftAnimation.StartAnimation(0.0f, 1.0f, Curve.Linear, animationTime);
        }

        /// <summary>
        /// Requests a close for every panel that reports itself open; panels still opening are not
        /// included. After the first request, each close is deferred while the animation runs.
        /// </summary>
        public void CloseAll()
        {
            foreach (PanelType type in panels.Keys)
            {
                if (panels[type] != null && panels[type].IsOpen())
                {
                    Close(type);
                }
            }
        }

        /// <summary>
        /// True only for a loaded panel that reports itself open; this never loads anything.
        /// </summary>
        public bool IsOpen(PanelType type)
        {
            return panels.ContainsKey(type) && panels[type] != null && panels[type].IsOpen();
        }

        /// <summary>
        /// Unlike IsOpen and CloseAll, this also counts panels whose IsOpening is set.
        /// </summary>
        public bool IsAnyOpen()
        {
            foreach (PanelType type in panels.Keys)
            {
                if (panels[type] != null)
                {
                    if (panels[type].IsOpen() || panels[type].IsOpening)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Skips the given type and, like IsOpen, does not count panels that are still opening.
        /// </summary>
        public bool IsAnyOpenExceptOne(PanelType panelType)
        {
            foreach (PanelType type in panels.Keys)
            {
                if (type != panelType)
                {
                    if (panels[type] != null && panels[type].IsOpen())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Loads the panel on first request and returns its GameObject, which stays inactive until
        /// opened.
        /// </summary>
        public GameObject GetPanel(PanelType panelType)
        {
            if (!panels.ContainsKey(panelType) || panels[panelType] == null)
            {
                LoadPanel(panelType);
            }
            return panels[panelType].gameObject;
        }


		/// <summary>
		/// Texture the cameras render into during blur; null before InitBlur runs or while no blur
		/// is active.
		/// </summary>
		public RenderTexture CurrentTexture
		{
			get
			{
				if (blurManager == null)
					return null;
				else
					return blurManager.screenTexture;
			}
		}
		
        public void OnDestroy()
        {
        }

        ~PanelManager()
        {
        }
        /// <summary>
        /// Each raiser passes this manager as the sender and skips the event when no handler is
        /// attached.
        /// </summary>
        protected virtual void OnPanelWillOpen(Panel panel)
        {
            if (this.PanelWillOpen != null)
                this.PanelWillOpen(this, panel);
        }
        protected virtual void OnPanelDidOpened(Panel panel)
        {
            if (this.PanelDidOpened != null)
                this.PanelDidOpened(this, panel);
        }
        protected virtual void OnPanelWillClose(Panel panel)
        {
            if (this.PanelWillClose != null)
                this.PanelWillClose(this, panel);
        }
        protected virtual void OnPanelDidClosed(Panel panel)
        {
            if (this.PanelDidClosed != null)
                this.PanelDidClosed(this, panel);
        }
        protected virtual void OnOpenCloseProgressChanged(float openCloseProgress, Panel panel)
        {
            if (this.OpenCloseProgressChanged != null)
                this.OpenCloseProgressChanged(this, openCloseProgress, panel);
        }
    }
}
