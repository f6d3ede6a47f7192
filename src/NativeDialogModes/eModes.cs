/*
 * Two dialog modes: the first is explicitly zero and the second is implicitly one.
 */
using UnityEngine;

namespace NativeDialogModes
{
    public enum eModes{
        WEBVIEW_DIALOG_MODE = 0,
        FAST_APP_SWITCH_SHARE_DIALOG
    }
}
