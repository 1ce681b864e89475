/*
 * Loads icon images from the app assets, tints them and turns them into map marker bitmaps.
 * Results are kept in static dictionaries, so each asset path and colour is decoded once until
 * UnloadResources clears its category. GetMarkerIcon first checks _resMarkers; on a miss,
 * GetIcoDrawable decodes the asset into the ResType cache chosen by GetDict, and
 * GetMarkerIconFromDrawable paints that icon over a coloured circle or hexagon. ImageCompressor
 * separately decodes a photo file, limits its longer side to a chosen size and re-encodes it to
 * bytes. The icon helpers read assets through NavigationUi.Instance.CurrentContext, and many
 * methods swallow errors, returning null, an empty string or grey.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Gms.Maps.Model;
using Android.Graphics.Drawables;
using Android.Util;
using EvlaNia.XamarinUI.Basement.Resources;
using RalsaVio.CommonData.DataBase;
using RalsaVio.PublicController;
using RalsaVio.UI;

namespace GartaRo
{
    public class DataImages : DataImageBase
    {
        class ImageSourceType
        {
            public Android.Graphics.Bitmap SourceImage;
            public Dictionary<string, Android.Widget.ImageView> SourceLinks;
        }

        /// <summary>
        /// Finished marker descriptors keyed by asset path plus state colour string. GetMarkerIcon
        /// fills this cache, and UnloadResources never reaches it because GetDict does not return
        /// it.
        /// </summary>
        static Dictionary<string, BitmapDescriptor> _resMarkers = new Dictionary<string, BitmapDescriptor>();

        /// <summary>
        /// Drawable caches, one per ResType, are returned by GetDict and filled by GetIcoDrawable
        /// under the key path + tint colour. UnloadResources empties them one category at a time.
        /// </summary>
        static Dictionary<string, Drawable> _resImagePtt = new Dictionary<string, Drawable>();

        static Dictionary<string, Drawable> _resImageAlarm = new Dictionary<string, Drawable>();

        static Dictionary<string, Drawable> _resImageRadioTable = new Dictionary<string, Drawable>();

        static Dictionary<string, Drawable> _resImageBeaconTable = new Dictionary<string, Drawable>();

        static Dictionary<string, Drawable> _resSettings = new Dictionary<string, Drawable>();

        static Dictionary<string, Drawable> _resTask = new Dictionary<string, Drawable>();

        static Dictionary<string, Drawable> _resMessages = new Dictionary<string, Drawable>();

        static Dictionary<string, Drawable> _resChat = new Dictionary<string, Drawable>();

        static Dictionary<string, Drawable> _resMap = new Dictionary<string, Drawable>();

        static Dictionary<string, Drawable> _resJob = new Dictionary<string, Drawable>();

        static Dictionary<string, Drawable> _resDrawable = new Dictionary<string, Drawable>();

        /// <summary>
        /// Full asset paths under table_Item_Icons, filled lazily by AssetsListIco; it stays empty,
        /// and listing is retried on the next access, while the listing fails.
        /// </summary>
        static List<string> _assetsListIco = new List<string>();

        /// <summary>
        /// none java style
        /// </summary>
        /// <param name="image"></param>
        /// <param name="color"></param>
        public static void SetTintColor(Android.Widget.ImageView image, Android.Graphics.Color color)
        {
            // SetTint on the view's current drawable needs API 21; older devices fall back to a
            // colour filter on the ImageView itself.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)//LOLLIPOP
            {
                image.Drawable.SetTint((int)color);
            }
            else
            {
                image.SetColorFilter(color);
            }
        }
        

        /// <summary>
        /// Compress image to optimum size
        /// </summary>
        /// <param name="path">path full to file image</param>
        /// <param name="sizeImage">size image type</param>
        /// <param name="quality">image quality in %</param>
        /// <param name="compressFormat"></param>
        /// <returns></returns>
        public static async Task<byte[]> ImageCompressor(string path, MessageImageSizeType sizeImage, int quality, Android.Graphics.Bitmap.CompressFormat compressFormat)
        {
            // Default options, so the file is decoded at full resolution before any resizing.
            var options = new Android.Graphics.BitmapFactory.Options();
            var ImageSource = await Android.Graphics.BitmapFactory.DecodeFileAsync(path, options);
            using (var outputStream = new MemoryStream())
            {
                // Every later measurement and compression uses the bitmap returned here for this
                // path, not the raw decode.
                var bitmapRotated = ExifUtil.RotateBitmap(path, ImageSource);
                
                bool isScaled = false;
                // The names are crossed: width holds the bitmap's height and height holds its
                // width. CreateScaledBitmap below takes height first as the destination width, so
                // the pair stays consistent.
                float width = bitmapRotated.Height;
                float height = bitmapRotated.Width;

                //resize
                float imageRatio = (float)height / (float)width;

                int maxSize = 0;
                // Maps the size setting to a limit for the longer side. SizeOriginal, and any
                // value not listed, leaves isScaled false and maxSize 0, so the image is only
                // re-encoded.
                switch (sizeImage)
                {
                    case (MessageImageSizeType.VS_2048):
                        maxSize = 2048;
                        isScaled = true;
                        break;
                    case (MessageImageSizeType.VS_1920):
                        maxSize = 1920;
                        isScaled = true;
                        break;
                    case (MessageImageSizeType.VS_1280):
                        maxSize = 1280;
                        isScaled = true;
                        break;
                    case (MessageImageSizeType.VS_960):
                        maxSize = 960;
                        isScaled = true;
                        break;
                    case (MessageImageSizeType.VS_240):
                        maxSize = 240;
                        isScaled = true;
                        break;
                    case (MessageImageSizeType.SizeOriginal):
                        isScaled = false;
                        break;
                }


                // imageRatio is real width over real height. Example: a 4000×3000 landscape with
                // VS_1920 gives a ratio of 1.333, so height (the real width) becomes 1920 and
                // width becomes (int)(1920 / 1.333) = 1440, giving a 1920×1440 output. A 3000×4000
                // portrait gives a ratio of 0.75, so width (the real height) becomes 1920 and
                // height becomes 1440.
                if (isScaled)
                {
                    // A ratio above 1 means wider than tall, so the real width is the side checked
                    // against the limit; square images take the other branch. Images already
                    // within the limit are not enlarged.
                    if (imageRatio > 1f)
                    {
                        if (height > maxSize)
                        {
                            height = maxSize;
                            width = (int)(height / imageRatio);
                            isScaled = true;
                        }
                        else
                        {
                            isScaled = false;
                        }
                    }
                    else
                    {
                        if (width > maxSize)
                        {
                            width = maxSize;
                            height = (int)(width * imageRatio);
                            isScaled = true;
                        }
                        else
                        {
                            isScaled = false;
                        }
                    }
                }
                if (isScaled)
                {
                    // The filter argument is false, so no bilinear filtering is applied. quality
                    // is the 0–100 hint passed to Compress.
                    Android.Graphics.Bitmap.CreateScaledBitmap(bitmapRotated, (int)height,
                        (int)width, false).Compress(compressFormat, quality, outputStream);
                }
                else
                {
                    bitmapRotated.Compress(compressFormat, quality, outputStream);
                }

                return outputStream.ToArray();
            }
        }
        public static async Task<byte[]> ImageCompressor(string path)
        {
            // The size limit and quality come from the message image settings, and the output is
            // always JPEG.
            var sizeImage = MainController.Instance.Settings.GetSetMessagesImageSize;
            int quality = (int)MainController.Instance.Settings.GetSetMessagesImageQuality;
            return await ImageCompressor(path, sizeImage, quality, Android.Graphics.Bitmap.CompressFormat.Jpeg);
        }
        
        /// <summary>
        /// Wraps the drawable with DrawableCompat so tinting works across API levels, then applies
        /// SrcIn, which keeps the drawable's alpha shape and replaces its colours. Callers must use
        /// the returned drawable. Any failure returns null instead of throwing.
        /// </summary>
        public static Drawable SetTintColorDrawable(Android.Content.Context context, Drawable inputDrawable, Android.Graphics.Color color)
        {
            try
            {
                var wrappedDrawable = Android.Support.V4.Graphics.Drawable.DrawableCompat.Wrap(inputDrawable);
                Android.Support.V4.Graphics.Drawable.DrawableCompat.SetTint(wrappedDrawable, (int)color);
                Android.Support.V4.Graphics.Drawable.DrawableCompat.SetTintMode(wrappedDrawable, Android.Graphics.PorterDuff.Mode.SrcIn);
                return wrappedDrawable;
            }
            catch
            {
                return null;
            }
        }
              
        public static void UnloadResources(ResType resourcesType)
        {
            try
            {
                // An unknown ResType makes GetDict return null; the resulting exception is
                // swallowed, so the call then does nothing.
                var dict = GetDict(resourcesType);
                dict.Clear();
                // Forces a collection so the bitmaps behind the cleared drawables can be reclaimed
                // at once.
                System.GC.Collect();
            }
            catch
            {
            }
        }

        static List<string> AssetsListIco
        {
            get {
                try
                {
                    // Lists the folder only while the cache is empty, then prefixes each name with
                    // the folder. This lets entries match the full asset paths compared in
                    // GetIcoVerify.
                    if (_assetsListIco.Count == 0)
                    {
                        _assetsListIco.AddRange((NavigationUi.Instance.CurrentContext.Resources.Assets.List(@"table_Item_Icons")));
                        for (int i = 0; i < _assetsListIco.Count(); i++)
                        {
                            _assetsListIco[i] = "table_Item_Icons/" + _assetsListIco[i];
                        }
                    }
                }
                catch
                {
                }
                return _assetsListIco;
            }
        }

        /// <summary>
        /// For PERSON icons, the path from GetIco is checked against the real asset listing. If
        /// that path is empty or absent, it is replaced by a fixed default icon. Other types are
        /// passed through unchecked. colorIco is forwarded by reference, and any exception yields
        /// an empty string.
        /// </summary>
        public static string GetIcoVerify(string uniqueKey, TypeSwich typeIco, ref string colorIco, bool PTT = false)
        {
            try
            {
                if (typeIco == TypeSwich.PERSON)
                {
                    string link = GetIco(uniqueKey, typeIco, ref colorIco, PTT);
                    if (String.IsNullOrEmpty(link) || !AssetsListIco.Contains(link))
                    {
                        link = @"table_Item_Icons/db586d40-5d72-4d1b-ab5b-edf982c51e40.png";
                    }
                    return link;
                }
                else
                {
                    return GetIco(uniqueKey, typeIco, ref colorIco, PTT);
                }
            }
            catch
            {
                return String.Empty;
            }
        }


        /// <summary>
        /// Prefixes an opaque ff alpha byte to the colour from GetIcoState, giving a #AARRGGBB
        /// string for Color.ParseColor when the base value is six hex digits. On error it falls
        /// back to opaque grey.
        /// </summary>
        public static string GetIcoStateAndroid(string uniqueKey, TypeSwich typeUser)
        {
            try
            {
                return "#ff" + GetIcoState(uniqueKey, typeUser);
            }
            catch
            {
                return "#ff888888";
            }
        }

        /// <summary>
        /// Same as the overload above, but uses GetIcoStateColor, which also receives icoState by
        /// reference.
        /// </summary>
        public static string GetIcoStateAndroid(string uniqueKey, TypeSwich typeUser, ref StateIco icoState)
        {
            try
            {
                return "#ff" + GetIcoStateColor(uniqueKey, typeUser, ref icoState);
            }
            catch
            {
                return "#ff888888";
            }
        }

        /// <summary>
        /// Only the ten listed ResType values have a cache; any other value yields null.
        /// UnloadResources swallows the error this causes, while GetIcoDrawable lets it propagate.
        /// </summary>
        static Dictionary<string, Drawable> GetDict(ResType resourcesType)
        {
            switch (resourcesType)
            {
                case (ResType.Alarm):
                    return _resImageAlarm;
                case (ResType.Ptt):
                    return _resImagePtt;
                case (ResType.RadioTable):
                    return _resImageRadioTable;
                case ResType.Beacon:
                    return _resImageBeaconTable;
                case ResType.SettingsTable:
                    return _resSettings;
                case (ResType.MessagesTable):
                    return _resMessages;
                case (ResType.TaskBox):
                    return _resTask;
                case ResType.Chat:
                    return _resChat;
                case ResType.Map:
                    return _resMap;
                case (ResType.JobTable):
                    return _resJob;
                default:
                    return null;
            }
        }
               
        /// <summary>
        /// Closes a non-null stream and absorbs an IOException. A Java RuntimeException is rethrown
        /// from the inner block, but the outer catch-all absorbs it, so nothing leaves this method.
        /// </summary>
        public static void CloseQuietly(System.IO.Stream closeable)
        {
            try
            {
                if (closeable != null)
                {
                    try
                    {
                        closeable.Close();
                    }
                    catch (Java.Lang.RuntimeException rethrown)
                    {
                        throw rethrown;
                    }
                    catch (IOException ignored)
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The cache key is path plus colour only. Height and currentType are not part of it, so
        /// the first descriptor built for a pair is returned for any later height or type. A null
        /// result is not cached, so a failed build is retried on the next call.
        /// </summary>
        public static BitmapDescriptor GetMarkerIcon(string path, ResType resType, string icoStateColor, int height, TypeSwich currentType)
        {
            try
            {
                if (_resMarkers.ContainsKey(path + icoStateColor))
                {
                    return _resMarkers[path + icoStateColor];
                }
                else
                {
                    // Loads the asset untinted through the ResType cache, then composites it over
                    // the coloured background.
                    var res = GetMarkerIconFromDrawable(GetIcoDrawable(path,resType,null,null,height), icoStateColor, height, currentType);
                    if (res != null)
                    {
                        _resMarkers.Add(path + icoStateColor, res);
                    }
                    return res;
                }
            }
            catch
            {
                return null;
            }
        }
        

        /// <summary>
        /// Draws a filled, antialiased circle into a new square ARGB_4444 bitmap. Centre and radius
        /// use integer division, so height 25 gives centre (12,12) and radius 12.
        /// </summary>
        public static Android.Graphics.Bitmap GetCircleBitmap(Android.Graphics.Color colorState, int height)
        {
            Android.Graphics.Canvas CanvasU = new Android.Graphics.Canvas();
            Android.Graphics.Bitmap bitmap;
            Android.Graphics.Paint p = new Android.Graphics.Paint();
            p.Color = colorState;
            p.SetStyle(Android.Graphics.Paint.Style.Fill);
            p.AntiAlias = true;
                
            bitmap = Android.Graphics.Bitmap.CreateBitmap(height, height, Android.Graphics.Bitmap.Config.Argb4444);
            CanvasU.SetBitmap(bitmap);
            CanvasU.DrawCircle(height / 2, height / 2, height / 2, p);
            return bitmap;
        }
        /// <summary>
        /// Hexagon path shared by all beacon markers; _beaconShapesSize records the height it was
        /// built for, with -1 meaning not yet built.
        /// </summary>
        static Android.Graphics.Path _beaconShapes = new Android.Graphics.Path();
        static int _beaconShapesSize = -1;

        static BitmapDescriptor GetMarkerIconFromDrawable(Android.Graphics.Drawables.Drawable drawable, string icoStateColor, int height, TypeSwich currentType)
        {
            try
            {
                Android.Graphics.Canvas canvas = new Android.Graphics.Canvas();
                
                Android.Graphics.Paint p = new Android.Graphics.Paint();
                // ParseColor throws on a malformed colour string, and the catch below turns that
                // into a null descriptor.
                p.Color = Android.Graphics.Color.ParseColor(icoStateColor);
                p.SetStyle(Android.Graphics.Paint.Style.Fill);
               
                var bitmap = Android.Graphics.Bitmap.CreateBitmap(height, height, Android.Graphics.Bitmap.Config.Argb4444);
                canvas.SetBitmap(bitmap);
                // Non-beacon types get a plain filled circle, drawn without antialiasing. Beacons
                // get a filled hexagon with a WhiteSmoke outline whose stroke width is height/30.
                if (currentType != TypeSwich.Beacon)
                {
                    canvas.DrawCircle(height / 2, height / 2, height / 2, p);
                }
                else
                {
                    Android.Graphics.Paint pw = new Android.Graphics.Paint();
                    pw.AntiAlias = true;
                    pw.Color = Android.Graphics.Color.WhiteSmoke;
                    pw.SetStyle(Android.Graphics.Paint.Style.Stroke);
                    pw.StrokeWidth = height / 30f;

                    // The path is rebuilt only when the height changes. Six vertices sit at
                    // multiples of 60° on radius height/2.1 around centre height/2 (integer
                    // division). For height 63 the radius is 30 and the centre is 31, so the first
                    // vertex is (61, 31).
                    if (_beaconShapesSize != height || _beaconShapesSize <0)
                    {
                        _beaconShapesSize = height;
                        //load 
                        float sType = 6f;
                        float r = height / 2.1f;
                        float rx = height / 2;
                        float ry = height / 2;
                        double angle = 0;
                        int degrees = 0;
                        List<TypeVector2> points = new List<TypeVector2>();
                        for (int i = 0; i < sType; i++)
                        {
                            angle = 2 * System.Math.PI * i / sType - degrees;
                            var xp = (float)(r * System.Math.Cos(angle) + rx);
                            var yp = (float)(r * System.Math.Sin(angle) + ry);
                            points.Add(new TypeVector2
                            {
                                X = xp,
                                Y = yp
                            });
                        }

                        _beaconShapes.Reset();
                        _beaconShapes.MoveTo(points[0].X, points[0].Y);
                        for (int i = 1; i < points.Count; i++)
                        {
                            _beaconShapes.LineTo(points[i].X, points[i].Y);
                        }
                        _beaconShapes.LineTo(points[0].X, points[0].Y);
                    }

                    // Fill first, then outline, so the stroke stays visible on top.
                    canvas.DrawPath(_beaconShapes, p);
                    canvas.DrawPath(_beaconShapes, pw);
                }

                // The icon is stretched to the full square and drawn last, over the background. A
                // null drawable throws here and yields null.
                drawable.SetBounds(0, 0, height, height);
                drawable.Draw(canvas);
               

               

                return Android.Gms.Maps.Model.BitmapDescriptorFactory.FromBitmap(bitmap);
            }
            catch
            {
                return null;
            }
        }

        //Icon color

        public static Drawable GetIcoDrawable(string path, ResType resourcesType, SavedSourseTypePair dictPair, string tintColor = null, int? h = null)
        {
            Drawable resDrawable;
            System.IO.Stream bitmap = null;
            // The cache key is the path plus the tint string, or the path alone when tintColor is
            // null; h is not part of it.
            string dictID = path + tintColor;
            try
            {
                Dictionary<string, Drawable> dict;
                dict = GetDict(resourcesType);
                if (dict.ContainsKey(dictID))
                {
                    return dict[dictID];
                }
                // Assets are read through the current UI context. The stream is closed only after
                // the drawable has been cached.
                bitmap = NavigationUi.Instance.CurrentContext.Assets.Open(path, Android.Content.Res.Access.Streaming);
                Android.Graphics.Bitmap res;
                if (h.HasValue)
                {
                    var options = new Android.Graphics.BitmapFactory.Options()
                    {
                        OutHeight = h.Value,
                        OutWidth = h.Value
                    };

                    res = Android.Graphics.BitmapFactory.DecodeStream(bitmap, null, options);
                    resDrawable = new Android.Graphics.Drawables.BitmapDrawable(NavigationUi.Instance.CurrentContext.Resources, res);
                }
                else
                {
                    res = Android.Graphics.BitmapFactory.DecodeStream(bitmap);
                    resDrawable = new Android.Graphics.Drawables.BitmapDrawable(NavigationUi.Instance.CurrentContext.Resources, res);
                }
                if (tintColor != null)
                {

                    // resDrawable is replaced by the wrapped result of SetTintColorDrawable, so
                    // the tinted version is what gets cached.
                    var col = Android.Graphics.Color.ParseColor(tintColor);
                    resDrawable = SetTintColorDrawable(NavigationUi.Instance.CurrentContext, resDrawable
                        , col);
                }
                dict.Add(dictID, resDrawable);
                CloseQuietly(bitmap);
                return resDrawable;
            }
            catch (Java.IO.IOException ex)
            {
                // Only a Java IOException is handled here. A null cache from an unknown ResType,
                // or a bad tint string, propagates to the caller.
                return null;
            }
        }

        /// <summary>
        /// Plain float point that holds one beacon hexagon vertex.
        /// </summary>
        public class TypeVector2
        {
            public float X;
            public float Y;
        }

    }
}
