/*
 * Loads, tints, caches and compresses the app's icon and photo bitmaps. An icon path is first
 * resolved to a drawable resource id by GetIcoId, and otherwise opened as an asset by
 * GetIcoDrawable. Decoded drawables are cached in static per-category dictionaries picked by
 * GetDict and keyed by path plus tint color, while map markers are cached separately by path plus
 * background color. SetIco combines a user's title initial, state background color and icon on a
 * row. ImageCompressor decodes a file, applies its EXIF rotation, scales it to a size class and
 * encodes it, shrinking profile thumbnails repeatedly until a byte limit is met.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Content.Res;
using static Android.Graphics.PorterDuff;
using Android.Gms.Maps.Model;
using static Android.Graphics.Paint;
using Android.Gms.Maps;
using Android.Media;
using Android.Views;
using Android.Widget;
using static Android.Graphics.BitmapFactory;

namespace AndroidBase
{
    /// <summary>
    /// The members declared here are all static, so the caches below live for the whole process and
    /// are shared by every caller.
    /// </summary>
    public class DataImages : DataImageBase
    {
        /// <summary>
        /// Marker descriptors keyed by icon path followed by the background color string; only
        /// successfully built markers are added, and UnloadResources never clears this cache.
        /// </summary>
        private static Dictionary<string, BitmapDescriptor> _resMarkers = new Dictionary<string, BitmapDescriptor>();
        /// <summary>
        /// Drawable caches, one per resource category as chosen by GetDict; each key is the icon
        /// path followed by the tint color, or the bare path when there is no tint. Some categories
        /// share one dictionary, for example All and Drawable.
        /// </summary>
        private static Dictionary<string, Drawable> _resImagePtt = new Dictionary<string, Drawable>();
        private static Dictionary<string, Drawable> _resImageAlarm = new Dictionary<string, Drawable>();
        private static Dictionary<string, Drawable> _resImageRadioTable = new Dictionary<string, Drawable>();
        private static Dictionary<string, Drawable> _resImageBeaconTable = new Dictionary<string, Drawable>();
        private static Dictionary<string, Drawable> _resSettings = new Dictionary<string, Drawable>();
        private static Dictionary<string, Drawable> _resTask = new Dictionary<string, Drawable>();
        private static Dictionary<string, Drawable> _resMessages = new Dictionary<string, Drawable>();
        private static Dictionary<string, Drawable> _resChat = new Dictionary<string, Drawable>();
        private static Dictionary<string, Drawable> _resMap = new Dictionary<string, Drawable>();
        private static Dictionary<string, Drawable> _resJob = new Dictionary<string, Drawable>();
        private static Dictionary<string, Drawable> _resDrawable = new Dictionary<string, Drawable>();
        /// <summary>
        /// Icon path to drawable resource id; only ids that were found (greater than zero) are
        /// stored, so a path that resolves to nothing is looked up again on every call.
        /// </summary>
        private static Dictionary<string, int> Paths = new Dictionary<string, int>();
        private static List<string> _assetsListIco = new List<string>();
        #region Shapes
        /// <summary>
        /// Hexagon outline for beacon markers, shared by all marker draws and rebuilt only when the
        /// requested marker height changes.
        /// </summary>
        private static Android.Graphics.Path _beaconShapes = new Android.Graphics.Path();
        /// <summary>
        /// Height the cached hexagon was built for; -1 means it has not been built yet.
        /// </summary>
        private static int _beaconShapesSize = -1;
        /// <summary>
        /// Plain mutable point used to collect the hexagon's vertices before they are turned into
        /// the path.
        /// </summary>
        public class TypeVector2
        {
            public float X;
            public float Y;
        }
        #endregion
        /// <summary>
        /// API 21 and later tints the view's current drawable itself, while earlier releases apply
        /// a color filter on the view. A null view is ignored, and any exception, such as one from
        /// a view with no drawable, is swallowed.
        /// </summary>
        public static void SetTintColor(ImageView image, Color color)
        {
            try
            {
                if (image == null)
                    return;
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    image.Drawable.SetTint((int)color);
                }
                else
                {
                    image.SetColorFilter(color);
                }
            }
            catch { }
        }
        /// <summary>
        /// Fills one user row in three stages: the title text view, the state background behind the
        /// icon, and the icon view. Each stage has its own try block, so a failure in one still
        /// lets the later ones run. Returns the icon path that was used, which is empty for users
        /// of unknown type.
        /// </summary>
        public static string SetIco(MessageKeyType userInfo, ImageView ImgTint, ImageView ImgIco,TextView ImgTitle, ResType resType,int height)
        {
            string icoPath = string.Empty;
            #region Title
            try
            {
                if (ImgTitle != null)
                {
                    // Only users of unknown type get a letter. For example, a user name of " bob "
                    // is trimmed to "bob" and shows "B". All other types get an empty title
                    // because they show an icon instead.
                    if (userInfo.TypeUser == TypeSwich.unknown)
                    {
                        var txt = userInfo.UserName.Trim();
                        var imgTitleTxt = "";
                        if (!string.IsNullOrEmpty(txt))
                        {
                            imgTitleTxt = txt[0].ToString().ToUpper();
                        }
                        ImgTitle.Text = imgTitleTxt;
                    }
                    else
                        ImgTitle.Text = "";
                }
            }
            catch { }
            #endregion
            #region State

            var icoStateColor = string.Empty;

            try
            {
                icoPath = DataImages.GetIcoVerify(userInfo.UniqueKey, userInfo.TypeUser, ref icoStateColor);
                // Unknown users never show an icon, so their resolved path is discarded, which
                // also makes the Icon stage hide the icon view.
                icoPath = userInfo.TypeUser == TypeSwich.unknown ? "" : icoPath;
                // GetIcoVerify may fill the color through its ref parameter; when it leaves the
                // color empty, the state color is looked up separately.
                if (string.IsNullOrEmpty(icoStateColor))
                    icoStateColor = DataImages.GetIcoStateAndroid(userInfo.UniqueKey, userInfo.TypeUser);
                // Recolors the existing background drawable in place rather than replacing it, so
                // the view keeps its shape.
                SetBg(icoStateColor, ImgTint.Background);
            }
            catch
            {
                ImgTint = null;
            }
            #endregion
            #region Icon
            try
            {
                if (!string.IsNullOrEmpty(icoPath))
                {
                    // A bundled drawable resource is preferred; when none matches, the icon is
                    // decoded from assets at the given height and cached under resType.
                    var rId = GetIcoId(icoPath);

                    if (rId > 0)
                    {
                        ImgIco?.SetImageResource(rId);
                        ImgIco.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        var icode = DataImages.GetIcoDrawable(icoPath, resType, null, null, height);

                        if (icode != null)
                        {
                            ImgIco?.SetImageDrawable(icode);
                            ImgIco.Visibility = ViewStates.Visible;
                        }
                    }
                }
                else
                {
                    // Invisible rather than Gone, so the row keeps the space the icon would
                    // occupy.
                    ImgIco.Visibility = ViewStates.Invisible;
                }
            }
            catch
            {
                ImgIco = null;
            }
            #endregion
            return icoPath;
        }
        /// <summary>
        /// Takes the file name without directory or extension, removes dashes and looks the result
        /// up as a drawable; if that is absent, the same name with an "icon_" prefix is tried. For
        /// example, "icons/user-red.png" becomes "userred" and then "icon_userred". Returns 0 when
        /// neither exists, since GetIdentifier reports a missing resource as 0.
        /// </summary>
        public static int GetIcoId(string icoPath)
        {
            int id = 0;

            if (Paths.ContainsKey(icoPath))
                return Paths[icoPath];

            string icoName = System.IO.Path.GetFileNameWithoutExtension(icoPath);
            icoName = icoName.Replace("-", "");
            icoName = icoName.Replace("table_Item_Icons/", "");
            id = BaseContextApp.AppContext.Resources.GetIdentifier(icoName, "drawable", BaseContextApp.AppContext.PackageName);

            if (id == 0)
            {
                icoName = "icon_" + icoName;
                id = BaseContextApp.AppContext.Resources.GetIdentifier(icoName, "drawable", BaseContextApp.AppContext.PackageName);
            }

            if (id > 0)
                Paths.Add(icoPath, id);

           
            return id;
        }

        /// <summary>
        /// Parses the color string as given and, if that fails, again with a leading '#', so
        /// "ff3366" is accepted as "#ff3366". Only the exact types GradientDrawable, ShapeDrawable
        /// and ColorDrawable are recolored, because the check compares runtime types exactly;
        /// subclasses and other drawables are left unchanged. An empty color does nothing;
        /// otherwise the background must be non-null.
        /// </summary>
        public static void SetBg(string colorIco, Drawable background)
        {
            if (!string.IsNullOrEmpty(colorIco))
            {

               
                Color icoStateColor;
                try
                {
                    icoStateColor = Color.ParseColor(colorIco);
                }
                catch
                {
                    // If the string with '#' added is still not a valid color, this call throws to
                    // the caller.
                    icoStateColor = Color.ParseColor("#" + colorIco);
                }

                if (background.GetType() == typeof(Android.Graphics.Drawables.GradientDrawable))
                {
                    var bg = background as GradientDrawable;
                    bg.SetColor(icoStateColor);
                }
                else if (background.GetType() == typeof(Android.Graphics.Drawables.ShapeDrawable))
                {
                    var bg = background as ShapeDrawable;
                    bg.Paint.Color = icoStateColor;
                }
                else if (background.GetType() == typeof(Android.Graphics.Drawables.ColorDrawable))
                {
                    var bg = background as ColorDrawable;
                    bg.Color = icoStateColor;
                }
            }
        }
        /// <summary>
        /// Takes the size class as an enum and forwards its integer value. No byte limit is passed,
        /// so the default of 1024 applies.
        /// </summary>
        public static async Task<byte[]> ImageCompressor(string path, MessageImageSizeType sizeImage, int quality, Android.Graphics.Bitmap.CompressFormat compressFormat, Bitmap bitmap = null)
        {

            return await ImageCompressor(path, (int)sizeImage, quality, compressFormat, bitmap);
        }


        /// <summary>
        /// Copies the GPS latitude, longitude and their reference tags from the origin image into
        /// the target file's EXIF. Returns false when either file is missing or any read or write
        /// throws, and true otherwise.
        /// </summary>
        public static bool SaveImageWithGpsTagOrigin(string fullPath, string origin)
        {
            if (!File.Exists(fullPath) || !File.Exists(origin))
            {
                return false;
            }

            try
            {
                string exifLatitude = string.Empty;
                string exifLongitude = string.Empty;
                string exifLatitudeRef = string.Empty;
                string exifLongitudeRef = string.Empty;
                ExifUtil.GetTagLocation(origin, ref exifLatitude, ref exifLongitude, ref exifLatitudeRef, ref exifLongitudeRef);
                
                using (var exifData = new ExifInterface(fullPath))
                {
                    exifData.SetAttribute("GPSLatitude", exifLatitude);
                    exifData.SetAttribute("GPSLongitude", exifLongitude);
                    exifData.SetAttribute("GPSLatitudeRef", exifLatitudeRef);
                    exifData.SetAttribute("GPSLongitudeRef", exifLongitudeRef);
                    // The tag changes are only written to the file by this call.
                    exifData.SaveAttributes();
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Decodes an image, or uses the supplied bitmap, then scales it so its longer side fits
        /// the pixel limit for the size class and encodes it to bytes. For ProfileSmall it
        /// re-encodes at ever smaller sizes until the output is no larger than maxSizeByte. Returns
        /// null when the file cannot be decoded or when scaling leaves a side under 2 pixels.
        /// </summary>
        public static async Task<byte[]> ImageCompressor(string path, int sizeImage, int quality, Android.Graphics.Bitmap.CompressFormat compressFormat, Bitmap bitmap = null, int maxSizeByte=1024)
        {
            // Default options decode the full bitmap rather than only its dimensions; the same
            // instance is reused for the retry below.
            BitmapFactory.Options bounds = new BitmapFactory.Options();

            // A supplied bitmap is used as it is, with no EXIF rotation applied.
            if (bitmap == null)
            {
                Matrix matrix = new Matrix();
                bool rotate = false;
                bitmap = await BitmapFactory.DecodeFileAsync(path, bounds);

                if (bitmap != null)
                {
                    ExifInterface exif = null;
                    try
                    {
                        exif = new ExifInterface(path);
                        // Reads the EXIF orientation, which defaults to 1 (normal) when the tag is
                        // absent. The rotated values 6, 3 and 8 become rotations of 90, 180 and
                        // 270 degrees; mirrored and unknown values leave the image unrotated.
                        switch (exif.GetAttributeInt(ExifInterface.TagOrientation, 1))
                        {
                            case 6:
                                matrix.PostRotate(90);
                                rotate = true;
                                break;
                            case 3:
                                matrix.PostRotate(180);
                                rotate = true;
                                break;
                            case 8:
                                matrix.PostRotate(270);
                                rotate = true;
                                break;
                            default:
                                rotate = false;
                                break;
                        }
                    }
                    catch { }

                        // The rotated copy replaces the decoded bitmap; the matrix is applied over
                        // the full image with filtering enabled.
                        if (rotate)
                        {
                            //Create Bitmap From Matrix   

                            bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
                        }
                }
            }
            Bitmap destImage;
            // This branch runs when decoding failed, and the retry decodes the full pixel data
            // again. If the retry also returns no bitmap, there is nothing to compress.
            if (bitmap == null)
            {

                bounds.InJustDecodeBounds = false;
                bitmap = await BitmapFactory.DecodeFileAsync(path, bounds);
                if (bitmap == null)
                    return null;
                destImage = ExifUtil.RotateBitmap(path, bitmap);


            }
            else
            {
                destImage = bitmap;
            }


            MemoryStream stream = new MemoryStream();
            bool compress = false;

            int height = destImage.Height;
            int width = destImage.Width;
            // Aspect ratio, width over height, kept fixed so every resize below preserves the
            // proportions; for example, 4000 by 3000 gives about 1.333.
            float such = (float)width / height;
            // Keeps the caller's size value, because sizeImage is overwritten below with a pixel
            // limit and the retry loop must still recognise ProfileSmall.
            var sizeImageSite = sizeImage;
            // Maps each size class to a longest-side pixel limit. An integer that matches no case
            // keeps its own value as the limit and is compressed, while Real keeps the decoded
            // size.
            switch ((MessageImageSizeType)sizeImage)
            {
                case MessageImageSizeType.Large:
                    sizeImage = 2048;
                    compress = true;
                    break;
                case MessageImageSizeType.Medium:
                    sizeImage = 1920;
                    compress = true;
                    break;
                case MessageImageSizeType.Small:
                    sizeImage = 1280;
                    compress = true;
                    break;
                case MessageImageSizeType.PlaceHolder:
                    sizeImage = 960;
                    compress = true;
                    break;
                case MessageImageSizeType.Tiny:
                    sizeImage = 240;
                    compress = true;
                    break;
                // Profile thumbnails are forced to quality 1 and a 70 pixel limit. The format
                // becomes PNG when the byte limit is under 900 and JPEG otherwise, overriding the
                // caller's format.
                case MessageImageSizeType.ProfileSmall:
                    if (maxSizeByte < 900)
                        compressFormat = Android.Graphics.Bitmap.CompressFormat.Png;
                    else
                        compressFormat = Android.Graphics.Bitmap.CompressFormat.Jpeg;
                    quality = 1;
                    sizeImage = 70;
                    compress = true;
                    break;
                case MessageImageSizeType.Real:
                    compress = false;
                    break;
                default:
                    compress = true;
                    break;
            }
            if (compress)
            {
                do
                {

                    // Once both sides are below 12 pixels, which the ProfileSmall loop can reach,
                    // JPEG output switches to PNG and the limit drops to 50.
                    if (height < 12 && width < 12 && compressFormat == Android.Graphics.Bitmap.CompressFormat.Jpeg)
                    {
                        compressFormat = Android.Graphics.Bitmap.CompressFormat.Png;
                        sizeImage = 50;
                    }

                    // Only the longer side is capped, and the other side follows from the ratio;
                    // images already within the limit keep their size, because no branch enlarges
                    // them. For example, 4000 by 3000 with Large becomes 2048 by (int)(2048 /
                    // 1.333) = 1536, and a 3000 by 4000 portrait becomes 1536 by 2048.
                    if (such > 1)
                    {
                        if (width > sizeImage)
                        {
                            width = sizeImage;
                            height = (int)(width / such);
                        }
                    }
                    else
                    {
                        if (height > sizeImage)
                        {
                            height = sizeImage;
                            width = (int)(height * such);
                        }
                    }

                    // Each pass scales from the full image using the current width and height,
                    // which carry over between passes, and appends the encoding to the stream.
                    Bitmap destImageResized = Bitmap.CreateScaledBitmap(destImage, width, height, false);
                    destImageResized.Compress(compressFormat, quality, stream);
                    // Returns null once shrinking has brought either side below 2 pixels, even
                    // though this pass was already encoded.
                    if (height < 2 || width < 2)
                        return null;
                    // Every size class except ProfileSmall, and ProfileSmall with no positive byte
                    // limit, stops after a single encode.
                    if (maxSizeByte <= 0 || sizeImageSite != (int)MessageImageSizeType.ProfileSmall)
                        break;
                    var originalLength = (double)stream.Length;
                    if (originalLength <= maxSizeByte)
                    {
                        break;
                    }

                    // A fresh stream discards the oversized result, so only the final pass is
                    // returned.
                    stream = new MemoryStream();
                    // Treating encoded size as proportional to pixel area, the limit is divided by
                    // the square root of the overshoot. It is then lowered by a further 2 pixels
                    // above 50, or 1 pixel at or below 50, so every pass makes progress. For
                    // example, 4096 bytes against a 1024 limit gives a factor of 2, so a 70 pixel
                    // limit becomes 35 and then 34.
                    var fraction = Math.Sqrt(originalLength / maxSizeByte);
                    sizeImage = (int)(sizeImage / fraction);
                    if (sizeImage > 50)
                        sizeImage -= 2;
                    else
                        sizeImage -= 1;

                } while (true);
            }
            else
            {
                // For Real, the decoded image is encoded at its own size with the caller's format
                // and quality.
                destImage.Compress(compressFormat, quality, stream);
            }

            return stream.ToArray();
        }

        /// <summary>
        /// Takes the size class and quality from AppData and always encodes JPEG.
        /// </summary>
        public static async Task<byte[]> ImageCompressor(string path)
        {
            var sizeImage = AppData.ImageSize;
            int quality = (int)AppData.ImageQuality;

            return await ImageCompressor(path, sizeImage, quality, Android.Graphics.Bitmap.CompressFormat.Jpeg);
        }

        /// <summary>
        /// Wraps the drawable with the AndroidX compatibility helpers and tints the wrapper,
        /// returning null if wrapping or tinting throws. SrcIn mode keeps the icon's transparency
        /// and fills its visible pixels with the tint color.
        /// </summary>
        public static Drawable SetTintColorDrawable(Context context, Drawable inputDrawable, Color color)
        {
            try
            {
                Drawable wrappedDrawable = AndroidX.Core.Graphics.Drawable.DrawableCompat.Wrap(inputDrawable);
                AndroidX.Core.Graphics.Drawable.DrawableCompat.SetTint(wrappedDrawable, color);
                AndroidX.Core.Graphics.Drawable.DrawableCompat.SetTintMode(wrappedDrawable, PorterDuff.Mode.SrcIn);
                return wrappedDrawable;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Empties the drawable cache for one category and forces a garbage collection so the
        /// released bitmaps can be reclaimed. Because GetDict maps several categories to one
        /// dictionary, clearing one category clears its partners too. The marker and resource id
        /// caches are not affected, and failures are ignored.
        /// </summary>
        public static void UnloadResources(ResType resourcesType)
        {
            try
            {
                Dictionary<string, Drawable> dict = GetDict(resourcesType);
                dict.Clear();

                GC.Collect();
            }
            catch { }
        }
        /// <summary>
        /// بر گردادن مسیر آیکن
        /// </summary>
        /// <param name="uniqueKey">شماره ثابت</param>
        /// <param name="typeIco">نوع شماره ثابت</param>
        /// <param name="colorIco">رنگ زمینه آیکن</param>
        /// <returns>مسیر آیکن</returns>
        public static string GetIcoVerify(string uniqueKey, TypeSwich typeIco, ref string colorIco, bool PTT = false)
        {
            // For EROLookup entries the path is checked against the drawable resources. The folder
            // prefix is removed, and when the path is empty or has no resource id, a fixed
            // fallback icon name is returned instead. Every other type returns GetIco's result
            // unchanged, and any exception yields an empty path.
            try
            {
                if (typeIco == TypeSwich.EROLookup)
                {
                    var icoPath = DataImages.GetIco(uniqueKey, typeIco, ref colorIco, PTT);
                    icoPath =  icoPath.Replace("table_Item_Icons/", "");
                    var id = DataImages.GetIcoId(icoPath);
                    if (string.IsNullOrEmpty(icoPath) || id < 1)
                    {
                        icoPath = "icon_db586d405d724d1bab5bedf982c51e40.png";
                    }
                    return icoPath;
                }
                else
                {
                    return DataImages.GetIco(uniqueKey, typeIco, ref colorIco, PTT);
                }
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// بر گردادن رنگ آی سی یونیت
        /// </summary>
        /// <param name="uniqueKey">شماره ثابت</param>
        /// <param name="typeUser">نوع شماره ثابت</param>
        /// <returns>رنگ آی سی</returns>
        public static string GetIcoStateAndroid(string uniqueKey, TypeSwich typeUser)
        {
            try
            {
                // Prefixes "#ff" to the state color from GetIcoState, making it a fully opaque
                // color in Android's #AARRGGBB form; any exception gives a fixed fallback color
                // string.
                return "#ff" + DataImages.GetIcoState(uniqueKey, typeUser);
            }
            catch
            {
                return "#ff888888";
            }
        }

        /// <summary>
        /// بر گردادن رنگ آی سی یونیت
        /// </summary>
        /// <param name="uniqueKey">شماره ثابت</param>
        /// <param name="typeUser">نوع شماره ثابت</param>
        /// <returns>رنگ آی سی</returns>
        public static string GetIcoStateAndroid(string uniqueKey, TypeSwich typeUser, ref StateIco icoState)
        {
            try
            {
                // Works like the overload above, but also reports the state through icoState, as
                // filled by GetIcoStateColor.
                return "#ff" + DataImages.GetIcoStateColor(uniqueKey, typeUser, ref icoState);
            }
            catch
            {
                return "#ff888888";
            }
        }

        /// <summary>
        /// All and Drawable share one dictionary, as do SettingsTable and LocalFlags; any other
        /// category returns null.
        /// </summary>
        static Dictionary<string, Drawable> GetDict(ResType resourcesType)
        {
            switch (resourcesType)
            {
                case ResType.All:
                case ResType.Drawable:
                    return _resDrawable;
                case ResType.Alarm:
                    return _resImageAlarm;
                case ResType.Ptt:
                    return _resImagePtt;
                case ResType.RadioTable:
                    return _resImageRadioTable;
                case ResType.Beacon:
                    return _resImageBeaconTable;
                case ResType.SettingsTable:
                case ResType.LocalFlags:
                    return _resSettings;
                case ResType.MessagesTable:
                    return _resMessages;
                case ResType.TaskBox:
                    return _resTask;
                case ResType.Chat:
                    return _resChat;
                case ResType.Map:
                    return _resMap;
                case ResType.JobTable:
                    return _resJob;
            }
            return null;
        }

        /// <summary>
        /// Builds a marker on first use by drawing the icon over a colored circle or, for beacons,
        /// a hexagon, then returns the cached marker on later calls. The key omits height and type,
        /// so later calls with the same path and color get the first marker built, whatever height
        /// they ask for. Only non-null results are cached, so a failed build is retried on the next
        /// call.
        /// </summary>
        public static BitmapDescriptor GetMarkerIcon(string path, ResType resType, string icoStateColor, int height, TypeSwich currentType)
        {
            try
            {
                var key = path + icoStateColor;
                if (_resMarkers.ContainsKey(key))
                    return _resMarkers[key];

                var bitmap = GetMarkerIconFromDrawable(GetIcoDrawable(path, resType, null, null, height), icoStateColor, height, currentType);
                if (bitmap != null)
                {
                    _resMarkers.Add(key, bitmap);
                }
                return bitmap;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Renders a square bitmap of height by height pixels: a filled background shape in the
        /// state color, with the icon stretched over the whole square on top. The bitmap is then
        /// wrapped for the Maps API. Returns null on any exception, such as an unparsable color.
        /// </summary>
        private static BitmapDescriptor GetMarkerIconFromDrawable(Drawable drawable, string icoStateColor, int height, TypeSwich currentType)
        {
            try
            {
                Canvas canvas = new Canvas();
                Bitmap bitmap;
                Paint paint = new Paint();
                paint.Color = Color.ParseColor(icoStateColor);
                paint.SetStyle(Style.Fill);

                // ARGB_4444 uses 16 bits per pixel, half the memory of ARGB_8888, at the cost of
                // color depth.
                bitmap = Bitmap.CreateBitmap(height, height, Bitmap.Config.Argb4444);
                canvas.SetBitmap(bitmap);

                if (currentType == TypeSwich.Beacon)
                {
                    // Create a new paint object  
                    Paint StrokeyPaint = new Paint();
                    StrokeyPaint.AntiAlias = true;
                    StrokeyPaint.Color = Android.Graphics.Color.WhiteSmoke;
                    StrokeyPaint.SetStyle(Paint.Style.Stroke);
                    // The outline width grows with the marker; for example, it is 1.4 pixels at a
                    // height of 42.
                    StrokeyPaint.StrokeWidth = height / 30f;

                    // Rebuilds the shared hexagon only when the height differs from the one it was
                    // last built for.
                    if (_beaconShapesSize != height || _beaconShapesSize < 0)
                    {
                        _beaconShapesSize = height;
                        float sides = 6;
                        // The center uses integer division before conversion, so an odd height
                        // such as 43 gives 21 rather than 21.5.
                        float X = height / 2;
                        float Y = height / 2;
                        // The radius is slightly under half the height so the stroke stays inside
                        // the bitmap; at a height of 42 it is 20.
                        float R = height / 2.1f;
                        double angle;
                        int a = 0;
                        List<TypeVector2> poligon = new List<TypeVector2>();
                        for (int k = 0; k < sides; k++)
                        {
                            // Vertices are spaced 60 degrees apart, starting on the positive x
                            // axis. At height 42 the first vertex is (41, 21) and the next is (31,
                            // 38.3).
                            angle = Math.PI * 2 * k / sides - a;
                            float x = (float)(R * Math.Cos(angle) + X);
                            float y = (float)(R * Math.Sin(angle) + Y);
                            poligon.Add(new TypeVector2 { X = x, Y = y });
                        }

                        _beaconShapes.Reset();
                        _beaconShapes.MoveTo(poligon[0].X, poligon[0].Y);

                        for (int k = 1; k < poligon.Count; k++)
                        {
                            _beaconShapes.LineTo(poligon[k].X, poligon[k].Y);
                        }
                        // Returning to the first vertex closes the outline before it is filled and
                        // stroked.
                        _beaconShapes.LineTo(poligon[0].X, poligon[0].Y);
                    }

                    // The shape is filled with the state color first, then stroked so the outline
                    // sits on top.
                    canvas.DrawPath(_beaconShapes, paint);
                    canvas.DrawPath(_beaconShapes, StrokeyPaint);
                }
                else
                    canvas.DrawCircle(height / 2, height / 2, height / 2, paint);

                drawable.SetBounds(0, 0, height, height);
                drawable.Draw(canvas);

                return BitmapDescriptorFactory.FromBitmap(bitmap);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the icon drawable for a path, cached per category under the path plus the tint
        /// color. It decodes from a drawable resource when GetIcoId finds one and otherwise streams
        /// the file from the app's assets. It optionally tints the result and stores it in the
        /// cache. Returns null only when the asset cannot be opened or read; other exceptions reach
        /// the caller.
        /// </summary>
        public static Drawable GetIcoDrawable(string path, ResType resourcesType, SavedSourseTypePair dictPair, string tintColor = null, int? h=null)
        {
            Drawable d;

            // A null tint adds nothing to the key. An untinted icon is therefore keyed by its bare
            // path, and a tinted one by a key such as "a.png#ffff0000".
            var fullKey = path + tintColor;

            try
            {
                var dict = GetDict(resourcesType);
                if (dict.ContainsKey(fullKey))
                    return dict[fullKey];

                //If icon id exiast get icon from resources
                int icoId = GetIcoId(path);
                if (icoId > 0)
                {
                    if (h != null)
                    {
                        var op = new Options();
                        op.OutHeight = (int)h;
                        op.OutWidth = (int)h;
                        var firstIcon = Android.Graphics.BitmapFactory.DecodeResource(BaseContextApp.AppContext.Resources, icoId, op);

                        d = new Android.Graphics.Drawables.BitmapDrawable(BaseContextApp.AppContext.Resources, firstIcon);
                    }
                    else
                    {
                        var firstIcon = Android.Graphics.BitmapFactory.DecodeResource(BaseContextApp.AppContext.Resources, icoId);

                        d = new Android.Graphics.Drawables.BitmapDrawable(BaseContextApp.AppContext.Resources, firstIcon);
                    }

                    // Tinting wraps the decoded drawable, and the wrapper is what gets cached and
                    // returned.
                    if (tintColor != null)
                    {
                        Color color = Color.ParseColor(tintColor);
                        d = SetTintColorDrawable(BaseContextApp.AppContext, d, color);
                    }

                    dict.Add(fullKey, d);

                }
                else //If icon id not exiast use Open assets icons
                {
                    // Asset paths are relative to the assets folder; a missing file throws an
                    // IOException, which the catch below turns into null.
                    using (var inputStream = BaseContextApp.AppContext.Assets.Open(path, Access.Streaming))
                    {

                        if (h != null)
                        {
                            var op = new Options();
                            op.OutHeight = (int)h;
                            op.OutWidth = (int)h;
                            var bitmap1 = Android.Graphics.BitmapFactory.DecodeStream(inputStream,null,op);

                            d = new Android.Graphics.Drawables.BitmapDrawable(BaseContextApp.AppContext.Resources, bitmap1);
                        }
                        else
                        {
                            var bitmap1 = Android.Graphics.BitmapFactory.DecodeStream(inputStream);

                            d = new Android.Graphics.Drawables.BitmapDrawable(BaseContextApp.AppContext.Resources, bitmap1);
                        }
                        if (tintColor != null)
                        {
                            Color color = Color.ParseColor(tintColor);
                            d = SetTintColorDrawable(BaseContextApp.AppContext, d, color);
                        }
                        dict.Add(fullKey, d);

                    }
                }

                return d;
            }
            catch (Java.IO.IOException)
            {
                return null;
            }
        }
    }
}
