/*
 * Loads UI panel prefabs from Resources on demand and keeps one instance per panel type under a
 * shared parent transform. It also relays each panel's open and close lifecycle to listeners and
 * to analytics. Callers first register a path per type with RegisterPanel. GetPanel, Open and
 * Close then create the panel on first use through LoadPanel, which styles it, hides it, raises
 * OnPanelLoaded and hooks the four lifecycle handlers. The "any" queries and back-button handling
 * walk the loaded panels in load order. Orientation changes resize panels that are not closed, and
 * OnDestroy removes every subscription.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Evrerel;

namespace Evrerel.Interface
{
    public class PanelManager : MonoBehaviour
    {
        /// <summary>
        /// Parent assigned to every panel instance that LoadPanel creates.
        /// </summary>
        [SerializeField]
        private Transform _parentTransform;

        public event Action<Panel> OnPanelLoaded;
        public event Action<Panel> OnPanelWillOpen;
        public event Action<Panel> OnPanelDidOpen;
        public event Action<Panel> OnPanelWillClose;
        public event Action<Panel> OnPanelDidClose;

        /// <summary>
        /// Path relative to "Prefabs/Interface/", keyed by panel type; only RegisterPanel fills it.
        /// </summary>
        private Dictionary<Type, string> _panelsPaths = new Dictionary<Type, string>();
        /// <summary>
        /// _panels and _panelList hold the same instances: the dictionary serves lookup by type,
        /// and the list keeps load order for the index-based loops.
        /// </summary>
        private Dictionary<Type, Panel> _panels = new Dictionary<Type, Panel>();
        private List<Panel> _panelList = new List<Panel>();

        public event Action<object, float, Panel> OpenCloseProgressChanged;

        public Orientation orientation;
        private float screenWidth;
        private float screenHeight;

        void Awake()
        {
            if (orientation != null)
            {
                orientation.OrientationChanged += UpdatePanels;
            }
        }

        public void RegisterPanel<T>(string path) where T : Panel
        {
            // Dictionary.Add throws ArgumentException if the same type is registered twice.
            _panelsPaths.Add(typeof(T), path);
        }

        public T GetPanel<T>(bool load = true)
            where T : Panel
        {
            Type t = typeof(T);
            Panel panel = _panels.GetOrElse(t);

            // With load set to false, a panel not yet loaded comes back as null instead of being
            // created; IsOpen relies on this so that a query never instantiates a prefab.
            if (panel == null && load)
            {
                panel = LoadPanel<T>();

                _panels[t] = panel;
                _panelList.Add(panel);
            }

            return panel as T;
        }

        private T LoadPanel<T>()
            where T : Panel
        {
            // The indexer throws KeyNotFoundException for a type that was never passed to
            // RegisterPanel.
            string path = _panelsPaths[typeof(T)];
            T panel = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Interface/" + path)).GetComponent<T>();

            // The instance is named after the last path segment, so "Menus/Settings" yields
            // "Settings".
            panel.name = Path.GetFileName(path);
            panel.gameObject.transform.parent = _parentTransform;
            UIUtils.ChangeStyleRecursively(panel.transform, Styles.Instance.ColorByKey, Styles.Instance.FontSizeByKey);
            // Starts inactive, so the panel stays hidden until its own Open runs.
            panel.gameObject.SetActive(false);

            OnPanelLoaded.Raise(panel);

            panel.OnWillOpen += PanelOnWillOpen;
            panel.OnDidOpen += PanelOnDidOpen;
            panel.OnWillClose += PanelOnWillClose;
            panel.OnDidClose += PanelOnDidClose;

            return panel;
        }

        private void PanelOnWillOpen(Panel x)
        {
            // The analytics event is logged before listeners hear OnPanelWillOpen, and the screen
            // view is logged after them.
            Analytics.LogEvent("Screen", "Open " + x.GetType().Name);
            OnPanelWillOpen.Raise(x);
            Analytics.LogScreen(x.GetType().Name);
        }

        private void PanelOnDidOpen(Panel x)
        {
            OnPanelDidOpen.Raise(x);
        }

        private void PanelOnWillClose(Panel x)
        {
            Analytics.LogEvent("Screen", "Close " + x.GetType().Name);
            OnPanelWillClose.Raise(x);
        }

        private void PanelOnDidClose(Panel x)
        {
            OnPanelDidClose.Raise(x);
        }

        public IEnumerable<Panel> Panels { get { return _panels.Values; } }

        void Update()
        {
        }

        public void Open<T>()
            where T : Panel
        {
            T panel = GetPanel<T>();
            panel.Open();
        }

        public void Close<T>()
            where T : Panel 
        {
            T panel = GetPanel<T>();
            panel.Close();
        }

        public void CloseAll()
        {
            // Closes every loaded panel whether it is open or not; types that were never loaded
            // are not created.
            foreach (var panel in Panels)
            {
                panel.Close();
            }
        }

        public bool IsOpen<T>()
            where T : Panel
        {
            T panel = GetPanel<T>(load: false);
            return panel != null && panel.IsOpened;
        }

        public bool IsAnyOpened
        {
            get
            {
                for (var i = 0; i != _panelList.Count(); i++)
                {
                    if (_panelList[i].IsOpened)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool IsAnyAnimating
        {
            get
            {
                for (var i = 0; i != _panelList.Count(); i++)
                {
                    if (_panelList[i].IsAnimating)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool IsAnyOpenExceptOne<T>()
        where T : Panel
        {
            for (var i = 0; i != _panelList.Count(); i++)
            {
                // The check compares exact runtime types, so an open subclass of T counts as some
                // other panel.
                if (_panelList[i].IsOpened && _panelList[i].GetType() != typeof(T))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsAnyOpeningExceptOne<T>()
            where T : Panel
        {
            for (var i = 0; i != _panelList.Count(); i++)
            {
                if (_panelList[i].IsOpening && _panelList[i].GetType() != typeof(T))
                {
                    return true;
                }
            }

            return false;
        }

        protected virtual void OnOpenCloseProgressChanged(float openCloseProgress, Panel panel)
        {
            var handler = OpenCloseProgressChanged;
            if (handler != null) 
                handler(this, openCloseProgress, panel);
        }

        /// <summary>
        /// Subscribed to OrientationChanged in Awake; it calls InitSize only on panels that are not
        /// closed.
        /// </summary>
        public void UpdatePanels()
        {
            foreach (var panel in Panels)
            {
                if (!panel.IsClosed)
                {
                    panel.InitSize();
                }
            }
        }

        /// <summary>
        /// Every opened panel gets the press, not just one of them. The method returns true if at
        /// least one was open, which lets the caller know the press was used.
        /// </summary>
        public bool OnBackButtonPressed()
        {
            bool wasAnyOpen = false;
            for (int i = 0; i != _panelList.Count(); i ++)
            {
                if (_panelList[i].IsOpened)
                {
                    _panelList[i].OnBackButtonPressed();
                    wasAnyOpen = true;
                }
            }

            return wasAnyOpen;
        }

        /// <summary>
        /// Unhooks the orientation and panel handlers and forgets the loaded instances, but keeps
        /// the path registrations.
        /// </summary>
        public void OnDestroy()
        {
            if (orientation != null)
            {
                orientation.OrientationChanged -= UpdatePanels;
                orientation = null;
            }

            foreach (var panel in _panelList)
            {
                panel.OnWillOpen -= PanelOnWillOpen;
                panel.OnDidOpen -= PanelOnDidOpen;
                panel.OnWillClose -= PanelOnWillClose;
                panel.OnDidClose -= PanelOnDidClose;
            }

            _panelList.Clear();
            _panels.Clear();
        }
    }
}
