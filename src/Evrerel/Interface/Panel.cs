using System;
using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// A screen over the solar system. A panel manager that owns it (Owner) animates it open and closed and
	/// calls WillOpen, DidOpen, WillClose and DidClose; a panel without one opens and closes at once.
	/// </summary>
	public class Panel : Control
	{
		enum State
		{
			Closed,
			Opening,
			Opened,
			Closing
		}

		public IPanelManager Owner;
		public event Action<Panel> OnWillOpen;
		public event Action<Panel> OnDidOpen;
		public event Action<Panel> OnWillClose;
		public event Action<Panel> OnDidClose;

		State state;

		public bool IsOpened
		{
			get { return state == State.Opened; }
		}

		public bool IsOpening
		{
			get { return state == State.Opening; }
		}

		public bool IsClosed
		{
			get { return state == State.Closed; }
		}

		public bool IsAnimating
		{
			get { return state == State.Opening || state == State.Closing; }
		}

		public bool IsOpen()
		{
			return IsOpened;
		}

		public void Open()
		{
			if (!IsClosed)
				return;
			SetActive(true);
			WillOpen();
			InitSize();
			DidOpen();
		}

		public void Close()
		{
			if (!IsOpened)
				return;
			if (Owner != null)
				Owner.Close(this);
			else
			{
				WillClose();
				DidClose();
				SetActive(false);
			}
		}

		public void InitSize()
		{
			Layout(ParentControl);
		}

		public virtual void WillOpen()
		{
			state = State.Opening;
			if (OnWillOpen != null)
				OnWillOpen(this);
		}

		public virtual void DidOpen()
		{
			state = State.Opened;
			alpha = 1;
			if (OnDidOpen != null)
				OnDidOpen(this);
		}

		public virtual void WillClose()
		{
			state = State.Closing;
			if (OnWillClose != null)
				OnWillClose(this);
		}

		public virtual void DidClose()
		{
			state = State.Closed;
			if (OnDidClose != null)
				OnDidClose(this);
		}

		/// The back key: a panel closes unless it has something of its own to go back from.
		public virtual void OnBackButtonPressed()
		{
			Close();
		}

		public virtual void OnDestroy()
		{
		}

		/// The owner's open/close animation: 1 is shown, 0 hidden; the panel fades with it while it opens or closes.
		public void UpdateAppearanceProgress(float progress)
		{
			if (IsAnimating)
				alpha = progress;
		}

		public bool NeedRedraw(float progress)
		{
			return progress > 0 && progress < 1;
		}

		/// The screen rects the panel covers, blurred behind it.
		public RectInfo[] Rects()
		{
			return new[] { new RectInfo() };
		}
	}
}
