/*
 * Turns TextureView surface events into parameterless delegates and drops the surface and size
 * arguments, so handlers must query the view themselves.
 */
using System;
using Android.Runtime;
using Android.Graphics;
using Android.Views;
using Java.Lang;
namespace GartaRo
{
    public class SurfaceTextureListener : Java.Lang.Object, TextureView.ISurfaceTextureListener
    {
        public Action SurfaceTextureAvailabled;
        public Action SurfaceTextureUpdated;
        public Action SurfaceTextureSizeChanged;

        public void OnSurfaceTextureAvailable(SurfaceTexture surface, int width, int height)
        {
            SurfaceTextureAvailabled?.Invoke();
        }

        /// <summary>
        /// Returning true lets TextureView release the SurfaceTexture itself after destruction. No
        /// delegate is raised for this event.
        /// </summary>
        public bool OnSurfaceTextureDestroyed(SurfaceTexture surface) => true;

        public void OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height)
        {
            SurfaceTextureSizeChanged?.Invoke();
        }

        public void OnSurfaceTextureUpdated(SurfaceTexture surface)
        {
            SurfaceTextureUpdated?.Invoke();
        }
    }
}
