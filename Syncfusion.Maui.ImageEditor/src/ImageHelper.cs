/*
 * Static helpers for the image editor: fixed colors and sizes, image format detection, settings
 * cloning and change checks, and the geometry behind selecting and editing annotations. Format
 * detection runs from GetImageType through Path.GetExtension or GetExtensionFromStream into
 * GetFileType, which turns unrecognised text into Png. UpdateSelectedIndex and FlipLineIndex
 * rewrite corner and line indices passed by ref when a rectangle's edges are swapped or an image
 * is flipped. The poly-shape helpers hit-test touches against vertices, edges and interiors, and
 * TransformPolyShapePoints rescales, rotates or mirrors a point list and replaces the caller's
 * collection. No state is kept between calls.
 */
using System;
using System.IO;
using System.Threading;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Size = Microsoft.Maui.Graphics.Size;

namespace Syncfusion.Maui.ImageEditor
{
    internal static class ImageHelper
    {
        internal static Color GetAnnotationDefaultColor()
        {
            return Color.FromRgb(191, 59, 73);
        }

        /// <summary>
        /// Returns an extension without a leading dot; Jpg and Jpeg keep their own spellings, and
        /// any other value falls back to "png".
        /// </summary>
        internal static string GetImageExtension(ImageFileType fileType)
        {
            return fileType switch
            {
                ImageFileType.Png => "png",
                ImageFileType.Jpeg => "jpeg",
                ImageFileType.Jpg => "jpg",
                ImageFileType.Bmp => "bmp",
                _ => "png"
            };
        }

        internal static Color GetCropOverlayColor()
        {
            return Colors.Black;
        }

        /// <summary>
        /// Default and Transparent brushes short-circuit to a transparent color, and a null result
        /// from ToColor also yields transparent, so a returned Color is never null.
        /// </summary>
        internal static Color BrushToColorConverter(Brush brush)
        {
            if (brush == Brush.Default || brush == Brush.Transparent)
            {
                return Colors.Transparent;
            }

            Paint paintBrush = (Paint)brush;
            return paintBrush.ToColor() ?? Colors.Transparent;
        }

        internal static float GetHightlightCornerRadius()
        {
            return 5f;
        }

        /// <summary>
        /// Takes the extension from a file path, a stream's leading bytes or a URI path; an
        /// unsupported source type or an unparsable URI leaves the extension empty, which
        /// GetFileType turns into Png.
        /// </summary>
        internal static ImageFileType GetImageType(IImageSource imageSource)
        {
            string fileExtension = string.Empty;
            if (imageSource is FileImageSource fileImageSource)
            {
                fileExtension = Path.GetExtension(fileImageSource.File);
            }
            else if (imageSource is StreamImageSource streamSource)
            {
                // Blocks synchronously on the stream task; GetExtensionFromStream then reads from
                // the stream's current position, and the stream is neither rewound nor disposed
                // here.
                var stream = streamSource.Stream(CancellationToken.None).GetAwaiter().GetResult();
                fileExtension = GetExtensionFromStream(stream);
            }
            else if (imageSource is UriImageSource uriImageSource)
            {
                if (Uri.TryCreate(uriImageSource.Uri.ToString(), UriKind.Absolute, out var uri))
                {
                    // LocalPath leaves out the query string, so "/img/photo.jpg?size=2" still
                    // yields ".jpg".
                    fileExtension = Path.GetExtension(uri.LocalPath);
                }
            }

            return GetFileType(fileExtension);
        }

        /// <summary>
        /// Uses case-sensitive substring tests, so ".jpg" and ".jpeg" both give Jpeg (never Jpg),
        /// while ".JPG" or null fall through to Png.
        /// </summary>
        internal static ImageFileType GetFileType(string? extension)
        {
            if (extension is not null)
            {
                if (extension.Contains("jpeg") || extension.Contains("jpg"))
                {
                    return ImageFileType.Jpeg;
                }
                else if (extension.Contains("png"))
                {
                    return ImageFileType.Png;
                }
                else if (extension.Contains("bmp"))
                {
                    return ImageFileType.Bmp;
                }
            }

            return ImageFileType.Png;
        }

        /// <summary>
        /// Reads up to four bytes but compares only the first two against the PNG, JPEG and BMP
        /// signatures; a null stream, fewer than two bytes read or any other signature keeps the
        /// "png" default.
        /// </summary>
        internal static string GetExtensionFromStream(Stream? stream)
        {
            string extension = "png";
            if (stream is not null)
            {
                byte[] header = new byte[4];
                int bytesRead = stream.Read(header, 0, header.Length);

                if (bytesRead >= 2 && header[0] == 0x89 && header[1] == 0x50)
                {
                    extension = "png";
                }
                else if (bytesRead >= 2 && header[0] == 0xFF && header[1] == 0xD8)
                {
                    extension = "jpeg";
                }
                else if (bytesRead >= 2 && header[0] == 0x42 && header[1] == 0x4D)
                {
                    extension = "bmp";
                }
            }

            return extension;
        }

        /// <summary>
        /// Wraps the saved location in event args and passes them to editor.RaiseImageSaved.
        /// </summary>
        internal static void RaiseImageSavedEvent(string location, IImageEditor editor)
        {
            ImageSavedEventArgs args = new ImageSavedEventArgs() { Location = location };
            editor.RaiseImageSaved(args);
        }

        /// <summary>
        /// Flips line index will refer ImageFlipDirection
        /// </summary>
        /// <param name="index"> refers the index need to flip</param>
        /// <param name="direction">Specifies ImageFlipDirection</param>
        internal static void FlipLineIndex(ref int index, ImageFlipDirection? direction = null)
        {
            // Only Horizontal reaches the first branch, which swaps 0 with 3 and 1 with 2; null or
            // any other direction swaps 0 with 1 and 2 with 3. Indices outside 0 to 3 are left
            // unchanged.
            if ((direction is not null || direction == ImageFlipDirection.Horizontal) && direction == ImageFlipDirection.Horizontal)
            {
                switch (index)
                {
                    case 0: index = 3; break;
                    case 3: index = 0; break;
                    case 1: index = 2; break;
                    case 2: index = 1; break;
                }
            }
            else
            {
                switch (index)
                {
                    case 2: index = 3; break;
                    case 3: index = 2; break;
                    case 0: index = 1; break;
                    case 1: index = 0; break;
                }
            }
        }

        /// <summary>
        /// Swaps crossed edges of rect and remaps lineStartId, and selectionId only when
        /// isAlsoUpdateSelectionId is true. Both indices are expected in 0 to 3; other values pass
        /// through unchanged.
        /// </summary>
        internal static void UpdateSelectedIndex(ref int selectionId, ref int lineStartId, ref Rect rect, bool isAlsoUpdateSelectionId)
        {
            // With both axes crossed the indices map diagonally (0 with 2, 1 with 3), which gives
            // the same result as applying the left/right mapping and then the top/bottom mapping
            // below.
            if (rect.Left > rect.Right && rect.Top > rect.Bottom)
            {
                if (isAlsoUpdateSelectionId)
                {
                    switch (selectionId)
                    {
                        case 0: selectionId = 2; break;
                        case 1: selectionId = 3; break;
                        case 2: selectionId = 0; break;
                        case 3: selectionId = 1; break;
                    }
                }

                switch (lineStartId)
                {
                    case 0: lineStartId = 2; break;
                    case 1: lineStartId = 3; break;
                    case 2: lineStartId = 0; break;
                    case 3: lineStartId = 1; break;
                }

                double tempLeft = rect.Left;
                rect.Left = rect.Right;
                rect.Right = tempLeft;
                double tempTop = rect.Top;
                rect.Top = rect.Bottom;
                rect.Bottom = tempTop;
            }
            else
            {
                // Left/right crossed only: selectionId swaps 0 with 3 and 1 with 2, while
                // lineStartId swaps 0 with 1 and 2 with 3, so the two numberings differ. Example:
                // Left 50, Right 10, selectionId 0, lineStartId 0 gives selectionId 3, lineStartId
                // 1, Left 10 and Right 50.
                if (rect.Left > rect.Right)
                {
                    if (isAlsoUpdateSelectionId)
                    {
                        switch (selectionId)
                        {
                            case 0: selectionId = 3; break;
                            case 1: selectionId = 2; break;
                            case 2: selectionId = 1; break;
                            case 3: selectionId = 0; break;
                        }
                    }
                    switch (lineStartId)
                    {
                        case 0: lineStartId = 1; break;
                        case 1: lineStartId = 0; break;
                        case 3: lineStartId = 2; break;
                        case 2: lineStartId = 3; break;
                    }

                    double tempLeft = rect.Left;
                    rect.Left = rect.Right;
                    rect.Right = tempLeft;
                }

                // Top/bottom crossed: selectionId swaps 0 with 1 and 2 with 3, lineStartId swaps 0
                // with 3 and 1 with 2.
                if (rect.Top > rect.Bottom)
                {
                    if (isAlsoUpdateSelectionId)
                    {
                        switch (selectionId)
                        {
                            case 0: selectionId = 1; break;
                            case 1: selectionId = 0; break;
                            case 2: selectionId = 3; break;
                            case 3: selectionId = 2; break;
                        }
                    }
                    switch (lineStartId)
                    {
                        case 0: lineStartId = 3; break;
                        case 1: lineStartId = 2; break;
                        case 3: lineStartId = 0; break;
                        case 2: lineStartId = 1; break;
                    }

                    double tempTop = rect.Top;
                    rect.Top = rect.Bottom;
                    rect.Bottom = tempTop;
                }
            }
        }

        /// <summary>
        /// Copies the nine listed shape properties into a new object; anything not listed keeps the
        /// new object's default.
        /// </summary>
        internal static ImageEditorShapeSettings CloneShapeSettings(ImageEditorShapeSettings settings)
        {
            return new ImageEditorShapeSettings()
            {
                AllowDrag = settings.AllowDrag,
                AllowResize = settings.AllowResize,
                Bounds = settings.Bounds,
                Color = settings.Color,
                IsFilled = settings.IsFilled,
                Opacity = settings.Opacity,
                StrokeThickness = settings.StrokeThickness,
                Points = settings.Points,
                Id = settings.Id,
            };
        }

        /// <summary>
        /// Builds a fresh ImageEditorTextStyle from the source's four style values, so later
        /// changes to the clone's style object leave the source's style object untouched.
        /// </summary>
        internal static ImageEditorTextSettings CloneTextSettings(ImageEditorTextSettings settings)
        {
            return new ImageEditorTextSettings()
            {
                TextAlignment = settings.TextAlignment,
                RotationAngle = settings.RotationAngle,
                IsRotatable = settings.IsRotatable,
                IsEditable = settings.IsEditable,
                Bounds = settings.Bounds,
                AllowDrag = settings.AllowDrag,
                AllowResize = settings.AllowResize,
                Background = settings.Background,
                Opacity = settings.Opacity,
                Id = settings.Id,
                TextStyle = new ImageEditorTextStyle()
                {
                    TextColor = settings.TextStyle.TextColor,
                    FontAttributes = settings.TextStyle.FontAttributes,
                    FontSize = settings.TextStyle.FontSize,
                    FontFamily = settings.TextStyle.FontFamily,
                }
            };
        }

        /// <summary>
        /// Copies only the six base annotation fields; no shape- or text-specific values are
        /// carried over.
        /// </summary>
        internal static ImageEditorAnnotationSettings CloneAnnotationSettings(ImageEditorAnnotationSettings settings)
        {
            return new ImageEditorAnnotationSettings()
            {
                Bounds = settings.Bounds,
                AllowDrag = settings.AllowDrag,
                AllowResize = settings.AllowResize,
                IsRotatable = settings.IsRotatable,
                RotationAngle = settings.RotationAngle,
                Id = settings.Id,
            };
        }

        internal static bool IsPolyShape(AnnotationShape shape)
        {
            return (shape == AnnotationShape.Polygon || shape == AnnotationShape.Polyline);
        }

        /// <summary>
        /// Even-odd ray cast that toggles once for each edge crossed by a horizontal ray running
        /// right from the touch; an odd count means inside. The division runs only when an edge's
        /// endpoints straddle the touch's Y, so its denominator is never zero. Example: square
        /// (0,0),(10,0),(10,10),(0,10) with touch (5,5) crosses only the x=10 edge, so true. Fewer
        /// than three points always gives false.
        /// </summary>
        internal static bool IsTouchInsidePolygon(Point touchPoint, PointCollection points)
        {
            int count = points.Count;
            bool isInside = false;

            for (int i = 0, j = count - 1; i < count; j = i++)
            {
                if ((points[i].Y > touchPoint.Y) != (points[j].Y > touchPoint.Y) &&
                    (touchPoint.X < (points[j].X - points[i].X) * (touchPoint.Y - points[i].Y) / (points[j].Y - points[i].Y) + points[i].X))
                {
                    isInside = !isInside;
                }
            }

            return isInside;
        }

        /// <summary>
        /// True when the touch lies along any segment within strokeThickness*2 + 10; polygons also
        /// test the closing segment from the last point back to the first, and polylines stop
        /// before it. Null or fewer than two points gives false.
        /// </summary>
        internal static bool IsTouchInsidePolyLine(PointF touchPoint, AnnotationShape shape, PointCollection points, double strokeThickness)
        {
            if (points == null || points.Count < 2)
            {
                return false;
            }

            for (int i = 1; i <= points.Count; i++)
            {
                PointF start, end;

                if (i == points.Count)
                {
                    if (shape == AnnotationShape.Polygon)
                    {
                        start = (PointF)points[i - 1];
                        end = (PointF)points[0];
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    start = (PointF)points[i - 1];
                    end = (PointF)points[i];
                }

                float deltaX = end.X - start.X;
                float deltaY = end.Y - start.Y;
                // dotProduct is the touch's projection along the unit direction and distanceToLine
                // its perpendicular distance (2D cross product). If two consecutive points
                // coincide, length is 0, the values become NaN and that segment never matches.
                float length = (float)Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));

                float normalX = deltaX / length;
                float normalY = deltaY / length;

                float pointToStartX = touchPoint.X - start.X;
                float pointToStartY = touchPoint.Y - start.Y;

                float dotProduct = (normalX * pointToStartX) + (normalY * pointToStartY);

                float distanceToLine = Math.Abs(normalY * pointToStartX - normalX * pointToStartY);

                // Example: stroke 2 gives a tolerance of 14, so a touch 12 units beside a segment
                // and between its ends is a hit; beyond either end it is not.
                if (dotProduct >= 0 && dotProduct <= length && distanceToLine <= (strokeThickness * 2) + 10)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Picks the vertex nearest the touch and accepts it only when it is closer than 12 units
        /// (manipulationOffset doubled); index is written only on success, and ties keep the lower
        /// index because the comparison is strict. Null or empty points return false.
        /// </summary>
        internal static bool HandlePolyShapeHandlersDrag(PointF touch, PointCollection? points, ref int index)
        {
            if (points == null)
            {
                return false;
            }

            float manipulationOffset = 6f;
            int closestPointIndex = -1;
            double minimumDistance = double.MaxValue;

            for (int i = 0; i < points.Count; i++)
            {
                PointF point = (PointF)points[i];
                double distance = Math.Sqrt(
                    Math.Pow(touch.X - point.X, 2) +
                    Math.Pow(touch.Y - point.Y, 2)
                );

                if (distance < minimumDistance)
                {
                    closestPointIndex = i;
                    minimumDistance = distance;
                }
            }

            if (closestPointIndex != -1 && minimumDistance < manipulationOffset * 2)
            {
                index = closestPointIndex;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Transform poly shape Points
        /// </summary>
        /// <param name="isRatio"> Specifies whether the points are calculated based on image size or first ratio</param>
        /// <param name="shape">Specifies poly shape points</param>
        /// <param name="ratioX">Specifies x ratio</param>
        /// <param name="ratioY">Specifies y ratio</param>
        /// <param name="size">Specifies old point size to consider</param>
        /// <param name="angle">Specifies Rotation Angle</param>
        /// <param name="direction">Specifies Flip direction</param>
        internal static void TransformPolyShapePoints(bool isRatio, ref PointCollection? shape, double ratioX, double ratioY, Size? size, double angle = 0, ImageFlipDirection? direction = null)
        {
            // Null or empty input returns without change, and a null size also leaves the points
            // as they are.
            if (shape == null || shape.Count == 0) { return; }
            if (size.HasValue && shape != null)
            {
                // widthRatio is ratioX over the old width: ratioX 200 with width 100 gives 2, so x
                // 10 becomes 20 in ratio mode.
                var widthRatio = ratioX / size.Value.Width;
                var heightRatio = ratioY / size.Value.Height;

                PointCollection points = new PointCollection();
                foreach (Point point in shape)
                {
                    PointF newPoint = (PointF)point;
                    Point actualPoint;
                    if (isRatio)
                    {
                        actualPoint = new Point(newPoint.X * widthRatio, newPoint.Y * heightRatio);
                    }
                    else
                    {
                        // Outside ratio mode ratioX and ratioY are the extents to rotate or mirror
                        // against. With no direction, angle > 0 maps (x, y) to (ratioY - y, x), so
                        // ratioY 100 turns (10, 20) into (80, 10); angle 0 or below maps (x, y) to
                        // (y, ratioX - x).
                        if (direction is null)
                        {
                            if (angle > 0)
                            {
                                actualPoint = new Point(ratioY - newPoint.Y, newPoint.X);
                            }
                            else
                            {
                                actualPoint = new Point(newPoint.Y, ratioX - newPoint.X);
                            }
                        }
                        else
                        {
                            // Horizontal mirrors x against ratioX and any other direction mirrors
                            // y against ratioY: ratioX 100 turns (10, 20) into (90, 20).
                            if (direction == ImageFlipDirection.Horizontal)
                            {
                                actualPoint = new Point(ratioX - newPoint.X, newPoint.Y);
                            }
                            else
                            {
                                actualPoint = new Point(newPoint.X, ratioY - newPoint.Y);
                            }
                        }
                    }

                    points.Add(actualPoint);
                }
                // Empties the collection the caller passed in before pointing the ref at the new
                // list, so any other reference to the old collection sees it empty.
                shape.Clear();
                shape = points;
            }
        }

        /// <summary>
        /// Compares seven properties; a change only in Points or Id does not count.
        /// </summary>
        internal static bool IsShapeSettingsChanged(ImageEditorShapeSettings initialShapeSettings, ImageEditorShapeSettings settings)
        {
            return (initialShapeSettings.AllowDrag != settings.AllowDrag ||
            initialShapeSettings.AllowResize != settings.AllowResize ||
            initialShapeSettings.Bounds != settings.Bounds ||
            initialShapeSettings.Color != settings.Color ||
            initialShapeSettings.IsFilled != settings.IsFilled ||
            initialShapeSettings.Opacity != settings.Opacity ||
            initialShapeSettings.StrokeThickness != settings.StrokeThickness);
        }
        /// <summary>
        /// WithAlpha replaces the alpha channel rather than scaling it, so alpha 0.5 gives A = 0.5
        /// whatever the color's earlier alpha was.
        /// </summary>
        internal static Color GetColorWithAlpha(Color color, double alpha)
        {
            // For Transparent colors no alpha should be applied
            if (color == Colors.Transparent)
            {
                return color;
            }

            // Apply Opacity to that color
            return color.WithAlpha((float)alpha);
        }

        /// <summary>
        /// Gets the touch point to use in the drawing view.
        /// </summary>
        internal static Point GetActualTouchPoint(Point touch, bool isRTL, double width)
        {
            return touch;
        }

        /// <summary>
        /// Recurses up the parent chain until a view has an explicit direction; a null parent or
        /// one that is not an IView ends the walk with LeftToRight.
        /// </summary>
        internal static FlowDirection GetEffectiveFlowDirection(IView view)
        {
            if (view.FlowDirection != FlowDirection.MatchParent)
            {
                return view.FlowDirection; // Explicitly set
            }

            // Inherit from parent if available
            if (view.Parent != null && view.Parent is IView parentView)
            {
                return GetEffectiveFlowDirection(parentView);
            }

            return FlowDirection.LeftToRight; // Default fallback
        }


        /// <summary>
        /// Any value above -1, including 0, is returned unchanged; -1 or lower gives 12 for text
        /// and 30 otherwise.
        /// </summary>
        internal static double GetTextFontSize(double actualFontsize, bool isText)
        {
            if (actualFontsize > -1)
            {
                return actualFontsize;
            }
            return isText ? 12 : 30;
        }

        /// <summary>
        /// Returns a new style with the source's color, attributes and family and the given size,
        /// leaving the source unchanged.
        /// </summary>
        internal static ImageEditorTextStyle GetTextStyle(ImageEditorTextStyle style, double fontSize)
        {
            return new ImageEditorTextStyle()
            {
                TextColor = style.TextColor,
                FontSize = fontSize,
                FontAttributes = style.FontAttributes,
                FontFamily = style.FontFamily,
            };
        }
    }
}
