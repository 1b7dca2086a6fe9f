/*
 * Turns a full-screen blur on the main camera on and off through static calls, and disables every
 * other camera while the blur is on. BlurScreen writes the BlurBrightness tint for the requested
 * mode and enables it, and BlurStop disables it. Both then call RefreshOtherCamera, which reads
 * the blur's enabled flag to decide whether to disable and record the other cameras or to
 * re-enable and forget them. Static calls go to the last instance to wake, and the current mode is
 * kept statically so a repeated call with the same mode does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlurSystem : MonoBehaviour
{
    static private BlurSystem _instance;
    /// <summary>
    /// Mode last applied. Awake resets it to NoBlur, and BlurScreen compares against it to skip
    /// reapplying the same mode.
    /// </summary>
    static private BlurMode _blurMode;

    private BlurBrightness _blur;
    public List<Camera> _otherCameras;

    private void Awake() {
        _instance = this;
        _blurMode = BlurMode.NoBlur;
        _otherCameras = new List<Camera> ();
        // Needs a camera tagged main that carries a BlurBrightness when this wakes, because
        // RenderImage and RefreshOtherCamera use _blur without a null check.
        _blur = Camera.main.GetComponent<BlurBrightness>();
    }

    private void RefreshOtherCamera() {
        if (_blur.enabled) {
            // Only enabled cameras are listed, so a mode change adds none twice and keeps the
            // ones already disabled; the list is emptied once they are re-enabled.
            Camera mainCamera = Camera.main;
            Camera[] cameras = Camera.allCameras;
            for (int i = 0; i < cameras.Length; i++) {
                var c = cameras[i];
                if (c != mainCamera) {
                    c.enabled = false;
                    _otherCameras.Add(c);
                }
            }
        }
        else {
            for (int i = 0; i < _otherCameras.Count; i++) {
                var c = _otherCameras[i];
                if (c != null) {
                    c.enabled = true;
                }
            }
            _otherCameras.Clear();
        }
    }

    private void RenderImage() {
        _blur.enabled = true;
        RefreshOtherCamera ();
    }

    static public void BlurScreen(BlurMode p_mode = BlurMode.Normal) {
        if (_instance != null && p_mode != BlurMode.NoBlur) {
            // With the same mode as the last call, the colours are not rewritten and the other
            // cameras are not touched again.
            if (_blurMode != p_mode) {
                Color add = Color.black;
                Color multiply = Color.white;
                float desaturate = 0f;

                if (p_mode == BlurMode.Desaturate)
                {
                    desaturate = 1f;
                    multiply = new Color(0.9f, 0.9f, 0.9f, 0.9f);
                }
                else if (p_mode == BlurMode.Dark)
                {
                    multiply = new Color(0.85f, 0.85f, 0.85f, 0.85f);
                }

                if (_instance._blur != null) {
                    _instance._blur.m_desaturate = desaturate;
                    _instance._blur.m_addColor = add;
                    _instance._blur.m_multiplyColor = multiply;
                }
                _instance.RenderImage ();
            }

            _blurMode = p_mode;
        }
        else {
            // NoBlur, or no live instance, falls through to a full stop that clears the stored
            // mode.
            BlurStop ();
        }
    }

    static public void BlurStop()
    {
        _blurMode = BlurMode.NoBlur;
        if (_instance != null) {
            _instance.DestroyImage ();
        }
    }

    private void DestroyImage() {
        if (_blur != null) {
            _blur.enabled = false;
        }
        RefreshOtherCamera ();
    }

}
