/*
 * The root of the middle canvas that holds the panels (found under MidgroundCanvas). It raises
 * onPanelChangesEvent whenever its size changes, the first layout included, so that objects
 * placed relative to the device panel can follow. The first layout tells ForegroundManager that its canvas is ready.
 */
using System;
using UnityEngine;

namespace TALNETRO
{
    public class TalnetroDevicePanel : MonoBehaviour
    {
        public event Action onPanelChangesEvent;

        private float _width = -1f;
        private float _height = -1f;

        private void LateUpdate()
        {
            Rect rect = GetComponent<RectTransform>().rect;

            if (rect.width != _width || rect.height != _height)
            {
                _width = rect.width;
                _height = rect.height;
                ForegroundManager.Instance.RecordCanvasReady(GetComponentInParent<Canvas>().name);

                if (onPanelChangesEvent != null)
                {
                    onPanelChangesEvent();
                }
            }
        }
    }
}
