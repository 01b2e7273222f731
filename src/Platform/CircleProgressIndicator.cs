/*
 * Shows or hides a native circular progress indicator. The static constructor picks an
 * implementation once, by platform: the iPhone player calls the __showCircleProgress function
 * linked into the app through "__Internal", and every other platform gets a Mac implementation
 * whose Show does nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace Platform {
  public static class CircleProgressIndicator {
    private interface ICircleProgressImpl {
      void Show(bool show);
    }

    private class CircleProgressMacImpl : ICircleProgressImpl {
      public void Show(bool show) {}
    }

    private class CircleProgressIOSImpl : ICircleProgressImpl {
      private class Native {
        private const String ExtensionLib = "__Internal";
        [DllImport (ExtensionLib)]
        public static extern void __showCircleProgress(Boolean show);
      }

      public void Show(bool show) {
        Native.__showCircleProgress(show);
      }
    }

    static CircleProgressIndicator() {
      if (UnityEngine.Application.platform ==
          UnityEngine.RuntimePlatform.IPhonePlayer) {
        _impl = new CircleProgressIOSImpl();
      } else {
        _impl = new CircleProgressMacImpl();
      }
    }

    public static void Show(bool show) {
      _impl.Show(show);
    }

    private static ICircleProgressImpl _impl;
  }
}
