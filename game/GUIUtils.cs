/*
 * Disables every UIAnchor and UIStretch on the given transform and all its descendants, inactive
 * ones included, so none of them keep adjusting widgets.
 */
using UnityEngine;

public static class GUIUtils
{
    public static void TurnOffExpensiveScripts(Transform theTransform)
    {
        var anchors = theTransform.GetComponentsInChildren<UIAnchor>(true);
        var stretches = theTransform.GetComponentsInChildren<UIStretch>(true);

        for (int i = 0; i < anchors.Length; i++)
        {
            anchors[i].enabled = false;
        }
        for (int i = 0; i < stretches.Length; i++)
        {
            stretches[i].enabled = false;
        }
    }
}
