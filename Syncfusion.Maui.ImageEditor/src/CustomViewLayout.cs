using System.ComponentModel;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;
using Microsoft.Maui;
using Syncfusion.Maui.Toolbar;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.ImageEditor;
/// <summary>
/// Represents internal class for ImageEditor Internal Functionalities.
/// </summary>
#nullable disable
internal class CustomViewLayout : SfView, IAnnotationView
{
    /// <summary>
    /// Represent the class for CustomViewLayout to manage the custom views in ImageEditor,
    /// including interactions such as dragging, resizing, and rotating, while maintaining the state and synchronization of view properties.
    /// </summary>
    #region Fields

    /// <summary>
    /// Specifies the custom view for an annotation.
    /// </summary>
    private View? customView;

    /// <summary>
    /// Specifies the ImageEditorAnnotationSettings class for an annotation.
    /// </summary>
    private ImageEditorAnnotationSettings? annotationSettings;

    /// <summary>
    /// Specifies the IImageEditor.
    /// </summary>
    private IImageEditor? imageEditorInfo;

    /// <summary>
    /// Specifies the IToolbarActions.
    /// </summary>
    private IToolbarActions? toolbarActions;

    /// <summary>
    /// Specifies a value that the transformation for editing is pressed or not.
    /// </summary>
    private bool isTransformPressed;

    /// <summary>
    /// Specifies the rect of the transformation edge.
    /// </summary>
    private Rect transformEdge;

    /// <summary>
    /// Specifies the point detail for an item when it is pressed.
    /// </summary>
    private Point? pressedPoint;

    /// <summary>
    /// Specifies the current rotation angle of the custom view.
    /// </summary>
    private double currentRotation;

    /// <summary>
    /// Specifies the id of the custom view.
    /// </summary>
    private object? customViewID;

    /// <summary>
    /// Specifies the undo or redo details for an annotation.
    /// </summary>
    private AnnotationCache? annotationCache;

    /// <summary>
    /// Specifies the custom view position.
    /// </summary>
    private Rect customViewPosition;

    /// <summary>
    /// Specifies a value that indicates whether the editing for annotations is enabled or not.
    /// </summary>
    private bool isEditingEnabled;

    /// <summary>
    /// Sepcifies the IAnnotationLayout.
    /// </summary>
    private IAnnotationLayout annotationLayout;

    #endregion

    #region ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomViewLayout"/> class.
    /// </summary>
#nullable disable
    public CustomViewLayout(IAnnotationLayout annotationLayout, View customView, IImageEditor imageEditorInfo, ImageEditorAnnotationSettings? annotationSettings, IToolbarActions toolbarActions, AnnotationCache? annotationCache = null)
    {
        this.annotationLayout = annotationLayout;
        DrawingOrder = DrawingOrder.AboveContent;

        this.customView = customView;
        this.imageEditorInfo = imageEditorInfo;
        this.toolbarActions = toolbarActions;

        if (annotationCache != null)
        {
            // The cached id is preferred so undo and redo keep the same identity; the hash code is
            // a fallback.
            customViewID = annotationCache.AnnotationId ?? GetHashCode();
            var annotationSettingsFromStack = annotationCache.AnnotationSettings;
            if (annotationSettingsFromStack != null)
                annotationSettings = annotationSettingsFromStack;
        }

        this.annotationSettings = annotationSettings ?? new ImageEditorAnnotationSettings();
        if (customViewID == null)
            customViewID = this.annotationSettings.Id != null ? this.annotationSettings.Id : GetHashCode();

        // The chosen id is written back so settings and view agree.
        this.annotationSettings.Id = customViewID;

        Add(this.customView);
        SetCustomViewSettings();
        SetCustomViewInitialPosition(annotationCache);
        WireEvents();
    }

    #endregion

    #region IAnnotationView

    AnnotationShape IAnnotationView.AnnotationShape => AnnotationShape.Rectangle;

    object? IAnnotationView.AnnotationId => customViewID;

    bool IAnnotationView.ContainsTouchPoint(Point touchPoint)
    {
        // A view that can neither be dragged, resized nor rotated never takes a touch.
        if (annotationSettings!.AllowDrag == false && annotationSettings.AllowResize == false && annotationSettings.IsRotatable == false)
        {
            return false;
        }
        
        //When RotationX or RotationY is changed, flip the touchpoint accordingly to get the touchpoint.
        touchPoint = FlipTouchPoint(touchPoint);

        // The handle is tested before the view bounds so a press on the handle, which overlaps the
        // corner, starts a transform and not a drag.
        if (transformEdge.Contains(touchPoint))
        {
            isTransformPressed = true;
            SetPressedDetails(touchPoint);
            return true;
        }
        else if (customView!.Bounds.Contains(touchPoint))
        {
            SetPressedDetails(touchPoint);
            return true;
        }
        return false;
    }

    void IAnnotationView.EnableEditing(bool isEditingEnabled, bool isAdd, bool invalidateView, bool enableEditingForRemoveOperation)
    {
        EnableEditing(isEditingEnabled, isAdd);
        if (invalidateView)
        {
           InvalidateDrawable();
        }
    }

    AnnotationCache IAnnotationView.GetAnnotationDetails()
    {
        return GetAnnotationCacheDetails();
    }

    void IAnnotationView.OnDoubleTap()
    {
        //Do nothing
    }

    bool IAnnotationView.OnTouch(PointerEventArgs e)
    {
        var touchPoint = e.TouchPoint;

        //When RotationX or RotationY is changed, flip the touchpoint accordingly to get the touchpoint.
        touchPoint = FlipTouchPoint(touchPoint);

        // Handle the touch action of custom view
        if (e.Action == PointerActions.Pressed)
        {
            // ContainsTouchPoint flips the point itself, so the original touch point is passed.
            if (!((IAnnotationView)this).ContainsTouchPoint(e.TouchPoint))
            {
                return true;
            }
        }
        else if (pressedPoint != null)
        {
            // Invoked when the view is moved or transformed
            if (e.Action == PointerActions.Moved)
            {
                if (pressedPoint != touchPoint)
                {
                    // Cache this annotation while modifying for undo action
                    if (annotationCache != null && annotationCache!.RelativeRect == null)
                    {
                        annotationCache.RelativeRect = GetRelativeMargin();
                    }
                }

                //For slider interaction
                if (isTransformPressed && (annotationSettings!.AllowResize == true || annotationSettings!.IsRotatable == true))
                {
                    // Resize and rotate only run once the finger has moved more than 1 unit on
                    // both axes, so a tap or a purely horizontal or vertical drag on the handle
                    // changes nothing.
                    if (Math.Abs(pressedPoint!.Value.X - touchPoint.X) > 1 && Math.Abs(pressedPoint!.Value.Y - touchPoint.Y) > 1)
                    {
                        var X = touchPoint.X - customViewPosition.Center.X;
                        var Y = touchPoint.Y - customViewPosition.Center.Y;

                        //Calculate the Custom View Rotation. If the CustomView allowed user to rotate it.
                        if (annotationSettings!.IsRotatable == true)
                        {
                            // Calculate the new rotated coordinates
                            var rotatedX = (X) * Math.Cos(-currentRotation * (Math.PI / 180)) - (Y) * Math.Sin(-currentRotation * (Math.PI / 180));
                            // The touch offset from the outline centre is rotated by the negative
                            // of the rotation captured at press time, so the angle is measured in
                            // the view's unrotated frame.
                            var rotatedY = (X) * Math.Sin(-currentRotation * (Math.PI / 180)) + (Y) * Math.Cos(-currentRotation * (Math.PI / 180));//Convert to Radians

                            // Calculate desired angle
                            var radians = Math.Atan2(rotatedY, rotatedX);
                            var converAngle = radians * (180 / Math.PI); //Converting back to degrees

                            // Calculate initial angle
                            radians = Math.Atan2((customViewPosition.Bottom - customViewPosition.Center.Y), (customViewPosition.Right - customViewPosition.Center.X));
                            var initialAngle = radians * (180 / Math.PI); //Converting back to degrees

                            converAngle -= initialAngle;

                            ((VisualElement)customView!).Rotation = (currentRotation + converAngle) % 360;
                        }

                        //Calculate the CustomView Resizing. If the CustomView allowed user to resize it.
                        if (annotationSettings!.AllowResize == true)
                        {
                            // Scale factor is the touch distance from the centre over the
                            // half-size on each axis, averaged; with a 100 by 100 request and the
                            // touch 60 and 40 from centre, both ratios average 1.0 and the size is
                            // unchanged.
                            var xPercentageOfScreen = Math.Abs(X) / (((VisualElement)customView!).WidthRequest / 2);
                            var yPercentageOfScreen = Math.Abs(Y) / (((VisualElement)customView!).HeightRequest / 2);
                            var averageOfScreen = (xPercentageOfScreen + yPercentageOfScreen) / 2;

                            var newWidth = ((VisualElement)customView!).WidthRequest * averageOfScreen;
                            var newHeight = ((VisualElement)customView!).HeightRequest * averageOfScreen;

                            // Half the size change is taken off the left and top margins so the
                            // view grows or shrinks about its centre instead of its top-left
                            // corner.
                            var diffWidth = (newWidth - ((VisualElement)customView!).WidthRequest) / 2;
                            var diffHeight = (newHeight - ((VisualElement)customView!).HeightRequest) / 2;

                            ((VisualElement)customView!).WidthRequest = Math.Max(0, newWidth);
                            ((VisualElement)customView!).HeightRequest = Math.Max(0, newHeight);
                            customView!.Margin = new Thickness(customView!.Margin.Left - diffWidth, customView!.Margin.Top - diffHeight, customView!.Margin.Right - diffWidth, customView!.Margin.Bottom - diffHeight);
                        }
                        InvalidateDrawable();
                    }
                }
                else
                {
                    //Set the Custom View Drag movement. If the CustomView allowed user to Drag/move it.
                    if (annotationSettings!.AllowDrag)
                    {
                        // Drag uses the delta from the last point, and pressedPoint is moved to
                        // the current point afterwards, so each move event adds only its own
                        // increment.
                        var diffX = touchPoint.X - pressedPoint!.Value.X;
                        var diffY = touchPoint.Y - pressedPoint!.Value.Y;

                        var left = customView!.Margin.Left + diffX;
                        var top = customView!.Margin.Top + diffY;

                        if (diffX != 0 || diffY != 0)
                        {
                            AlignCustomView(false, left, top);
                            InvalidateDrawable();
                        }
                        pressedPoint = touchPoint;
                    }
                }
            }
            else
            {
                isTransformPressed = false;
                pressedPoint = null;

                InvalidateDrawable();

                // The touch event is handled only when the touch-up action is performed within the CustomView. This allows the parent element to handle touch events when the touch-up occurs outside the CustomView.
                return false;
            }
        }
        return false;
    }

    void IAnnotationView.PushRemoveUndoAction()
    {
        // An annotation still in its add step has no earlier state to restore, so its removal is
        // not pushed as a separate undo entry.
        if (annotationCache != null && annotationCache.CacheAction == AnnotationCacheAction.Add)
        {
            return;
        }
        var editAction = new EditorAction();
        editAction.Action = ToolbarAction.CustomView;
        editAction.AnnotationCache = annotationCache ?? GetAnnotationCacheDetails();
        // CacheAction is changed on the live cache object when one exists, so the pending edit
        // entry itself becomes the remove record.
        editAction.AnnotationCache.CacheAction = AnnotationCacheAction.Remove;
        toolbarActions!.PushUndoStack(editAction, false);
    }

    void IAnnotationView.RaiseAnnotationSelectedEvents(bool isSelected)
    {
        var cachedSettings = ImageHelper.CloneAnnotationSettings(annotationSettings);

        ImageEditorAnnotationSettings? settings;

        if (isSelected)
        {
            AnnotationSelectedEventArgs args = new AnnotationSelectedEventArgs
            {
                AnnotationSettings = annotationSettings
            };

            settings = imageEditorInfo!.RaiseAnnotationSelectedEvent(args).AnnotationSettings;
        }
        else
        {
            var args = new AnnotationUnselectedEventArgs
            {
                AnnotationSettings = annotationSettings
            };

            settings = imageEditorInfo!.RaiseAnnotationUnselectedEvent(args).AnnotationSettings;
        }

        // Settings from the event handler are applied only when one of the compared properties
        // differs from the clone taken before the event was raised.
        if (settings != null && IsCustomViewSettingsChanged(cachedSettings))
        {
            annotationSettings = settings;
            SetCustomViewSettings();
            InvalidateView();
        }
    }

    bool IAnnotationView.ResetEdit(AnnotationCache? resetAnnotationCache)
    {
        if (resetAnnotationCache == null)
            resetAnnotationCache = annotationCache;

        if (resetAnnotationCache == null)
        {
            return false;
        }
        else if (resetAnnotationCache.CacheAction == AnnotationCacheAction.Add)
        {
            return true;
        }

        // When edit is reset, it will be aligned to old position.
        if (resetAnnotationCache.RelativeRect != null)
        {
            // RelativeRect holds margins as fractions of the layout size, so they are scaled by
            // the current Width and Height.
            AlignCustomView(false, resetAnnotationCache.RelativeRect!.Value.X * Width, resetAnnotationCache.RelativeRect!.Value.Y * Height);
        }

        var settings = resetAnnotationCache.AnnotationSettings;
        if (settings != null)
        {
            annotationSettings = settings;
        }

        customView = resetAnnotationCache.CustomView;
        ((VisualElement)customView!).Rotation = resetAnnotationCache.Rotation;
        customView!.Margin = resetAnnotationCache.CustomViewMargin;
        ((VisualElement)customView!).WidthRequest = resetAnnotationCache.CustomViewSize.Width;
        ((VisualElement)customView!).HeightRequest = resetAnnotationCache.CustomViewSize.Height;

        // Clearing the cache ends the edit so a later disable does not push an undo entry for the
        // reset state.
        annotationCache = null;
        InvalidateDrawable();
        return false;
    }

    void IAnnotationView.TransformView(double angle, ImageFlipDirection? flipType)
    {
        // Only flips are mirrored here; any non-zero angle returns without change.
        if (angle != 0)
        {
            return;
        }

        if (flipType == ImageFlipDirection.Horizontal)
        {
            // Adding 180 modulo 360 toggles between 0 and 180, so a second flip in the same
            // direction restores the original.
            RotationY = (RotationY + 180) % 360;
        }
        else if (flipType == ImageFlipDirection.Vertical)
        {
            RotationX = (RotationX + 180) % 360;
        }
    }

    void IAnnotationView.UpdateAnnotationSettingsChange(string propertyName, object? newValue)
    {
        if (propertyName == ImageEditorAnnotationSettings.BoundsProperty.PropertyName)
        {
            annotationSettings!.Bounds = ((Rect?)newValue).GetValueOrDefault();
            SetEditorSettingsBounds();
        }
        else if (propertyName == ImageEditorAnnotationSettings.IdProperty.PropertyName)
        {
            // A null id falls back to the current id so the view always has one.
            annotationSettings!.Id = newValue != null ? newValue : customViewID;
            customViewID = annotationSettings!.Id;
        }
    }

    #endregion IAnnotationView

    #region ISfView

    /// <summary>
    /// Measures the layout dimensions of the content.
    /// </summary>
    /// <param name="widthConstraint">Specifies the measured width.</param>
    /// <param name="heightConstraint">Specifies the measured height.</param>
    /// <returns>Return the size of the layout content.</returns>
    protected override Size MeasureContent(double widthConstraint, double heightConstraint)
    {
        // base.MeasureContent(widthConstraint, heightConstraint) is required to make effect in sfview options.
        base.MeasureContent(widthConstraint, heightConstraint);
        // return the size of the arranged contents.
        return new Size(widthConstraint, heightConstraint);
    }

    /// <summary>
    /// Get the bounds of the child element.
    /// </summary>
    /// <param name="bounds">Specifies the dimensions of the child element.</param>
    /// <returns>Bounds of the child element.</returns>
    protected override Size ArrangeContent(Rect bounds)
    {
        // base.ArrangeContent(bounds) is required to make effect in sfview options.
        base.ArrangeContent(bounds);
        return bounds.Size;
    }

    /// <summary>
    /// Draws the annotation selection stroke while the image is modified.
    /// </summary>
    /// <param name="canvas">Specifies the canvas to draw the edit stroke for annotation.</param>
    /// <param name="dirtyRect">Defines the dirty rect region of the canvas. The elements will be redrawn in the specified dirty rect region.</param>
    protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
    {
        if (!isEditingEnabled)
            return;

        canvas.SaveState();
        // If rotated, rotate the canvas with custom view rotation
        if (((VisualElement)customView!).Rotation != 0)
        {
            var cx = ((VisualElement)customView!).X + ((VisualElement)customView!).Width / 2;
            var cy = ((VisualElement)customView!).Y + ((VisualElement)customView!).Height / 2;

            canvas.Rotate((float)((VisualElement)customView!).Rotation, (float)cx, (float)cy);
        }

        Rect rect = new();

        // Bounds is cleared inside GetRelativeRect, so the Bounds-based outline is used on one
        // draw only and later draws measure the view itself.
        if (annotationSettings!.Bounds != Rect.Zero)
        {
            rect = GetRelativeRect();
        }
        else
        {
            rect = GetCustomViewRect();
        }

        // Set the selection stroke
        canvas.StrokeSize = 2;
        canvas.StrokeColor = ImageHelper.BrushToColorConverter(imageEditorInfo!.SelectionStroke);
        canvas.StrokeDashPattern = [2, 2];
        canvas.StrokeDashOffset = 1;

        // Drawing selection stroke
        canvas.DrawRectangle(rect);

        if (annotationSettings!.AllowResize || annotationSettings!.IsRotatable)
        {
            // Draw a highlight circle and set the bounds when the custom view is resizable or rotatable.
            canvas.FillColor = ImageHelper.BrushToColorConverter(imageEditorInfo!.SelectionStroke);
            Point point = new Point(rect.Right, rect.Bottom);
            var cornerRadius = ImageHelper.GetHightlightCornerRadius();
            canvas.FillCircle(point, cornerRadius);
            // The handle rectangle used for hit testing is only refreshed while resize or rotate
            // is allowed and the outline is drawn, so it reflects the last draw.
            SetTransformEdges(rect);
        }
        canvas.RestoreState();
    }

    #endregion ISfView

    #region Private Methods

    /// <summary>
    /// Invalidates the measure of the SfView and its child elements.
    /// </summary>
    private void InvalidateView()
    {
        InvalidateMeasure();
        ((IView)this).InvalidateArrange();
        ((IView)customView!).InvalidateMeasure();
        ((IView)customView!).InvalidateArrange();
        MeasureContent(Width, Height);
        ArrangeContent(new Rect(0, 0, Width, Height));
        InvalidateDrawable();
    }

    /// <summary>
    /// Checks whether the annotation settings are changed or not.
    /// </summary>
    /// <param name="cacheSettings">Specifies the ImageEditorAnnotationSettings.</param>
    /// <returns>Returns a value indicating whether the annotation settings are changed or not.</returns>
    private bool IsCustomViewSettingsChanged(ImageEditorAnnotationSettings? cacheSettings)
    {
        return cacheSettings!.AllowResize != annotationSettings!.AllowResize
               || cacheSettings.AllowDrag != annotationSettings.AllowDrag
               || cacheSettings.IsRotatable != annotationSettings.IsRotatable
               || cacheSettings.RotationAngle != annotationSettings.RotationAngle
               || cacheSettings.Bounds != annotationSettings.Bounds;
    }

    /// <summary>
    /// Sets the transform edges property.
    /// </summary>
    /// <param name="boundRect">Specifies the transformed edge rect.</param>
    private void SetTransformEdges(Rect boundRect)
    {
        var tX = boundRect.X;
        var tY = boundRect.Y;
        var tWidth = boundRect.Width;
        var tHeight = boundRect.Height;

        var rotation = ((VisualElement)customView!).Rotation;// Retrieve the current rotation angle.

        //Calculate of the center coordinates for rotation.
        var centerX = tX + (tWidth / 2);
        var centerY = tY + (tHeight / 2);

        var radians = rotation * Math.PI / 180; //Convert degree to radians

        // Edge calculations when rotated, applying rotation calculations
        var transformEdgesX = centerX + ((tWidth / 2) * Math.Cos(radians) - (tHeight / 2) * Math.Sin(radians));
        var transformEdgesY = centerY + ((tWidth / 2) * Math.Sin(radians) + (tHeight / 2) * Math.Cos(radians));

        // The hit area is a 20 by 20 square centred on the rotated corner.
        transformEdge = new Rect(transformEdgesX - 10, transformEdgesY - 10, 20, 20);
        customViewPosition = boundRect;
    }

    /// <summary>
    /// Gets the rectangular bounds of the custom view, including padding and adjustments for scaling.
    /// </summary>
    /// <returns>Returns the rectangular bounds of the custom view, optionally adjusted by the padding specified.</returns>
    private Rect GetCustomViewRect()
    {
        // Even if there is no padding, a padding value of 8 is applied uniformly for stroke visibility.
        float testPadding = 8;

        // Padding is applied equally on all sides.
        double x = ((VisualElement)customView!).Bounds.X - testPadding / 2;
        double y = ((VisualElement)customView!).Bounds.Y - testPadding / 2;
        double width = ((VisualElement)customView!).Bounds.Width + testPadding;
        double height = ((VisualElement)customView!).Bounds.Height + testPadding;

        // If there is a scale applied to the custom view, it resizes the custom view corresponding to the scale value.
        if (((VisualElement)customView!).Scale != 1)
        {
            // Scale is applied about the centre of the padded rectangle; at scale 2 a 100 wide
            // rectangle becomes 200 wide and its X moves 50 to the left.
            var scaledWidth = width * ((VisualElement)customView!).Scale;
            var scaledHeight = height * ((VisualElement)customView!).Scale;
            x = scaledWidth < width ? x + (width - scaledWidth) / 2 : x - (scaledWidth - width) / 2;
            y = scaledHeight < height ? y + (height - scaledHeight) / 2 : y - (scaledHeight - height) / 2;

            width = scaledWidth;
            height = scaledHeight;
        }

        return new Rect(x, y, width, height);
    }

    /// <summary>
    /// Calculates the relative margin of the custom view based on its position before and after rotation.
    /// Given that the margin is not modified after alignment, the calculated relative position is used to align it in portrait mode.
    /// </summary>
    /// <returns>Returns the relative margin of the custom view base on its position before and after rotation.</returns>
    private Rect GetRelativeMargin()
    {
        // With no measured size the fractions would divide by zero, so Rect.Zero is returned.
        if (DesiredSize.Width <= 0 || DesiredSize.Height <= 0)
        {
            return Rect.Zero;
        }

        // Only X and Y are set; Width and Height stay zero, so the comparison in
        // IsAnnotationCachePropertyChanged is driven by position.
        return new Rect
        {
            X = customView!.Margin.Left / DesiredSize.Width,
            Y = customView!.Margin.Top / DesiredSize.Height
        };
    }

    /// <summary>
    /// Gets the rectangular bounds of the custom view, including padding and adjustments for scaling.
    /// </summary>
    /// <returns>Returns the rectangular bounds of the custom view, adjusted by the padding specified.</returns>
    private Rect GetRelativeRect()
    {
        // Even if there is no padding, a padding value of 8 is applied uniformly for stroke visibility.
        float testPadding = 8;

        // Padding is applied equally on all sides.
        double x = Width * annotationSettings!.Bounds.X - testPadding / 2;
        double y = Height * annotationSettings!.Bounds.Y - testPadding / 2;
        double width = Width * annotationSettings!.Bounds.Width + testPadding;
        double height = Height * annotationSettings!.Bounds.Height + testPadding;

        annotationSettings!.Bounds = Rect.Zero;

        return new Rect(x, y, width, height);
    }

    /// <summary>
    /// Handles the events raised when the size of a custom view has been changed.
    /// </summary>
    /// <param name="sender">Specifies the event raised object.</param>
    /// <param name="e">Specifies the event arguments for the SizeChanged event.</param>
    /// <remarks>
    /// This method is invoked when there is a mismatch in the custom view size, and it modifies the dimensions of the custom view.
    /// It adjusts the width and height of the custom view to match the current size of the ImageEditor, ensuring consistent layout.
    /// If the custom view's width or height is less than or equal to zero and its Margin is less than or equal to zero,
    /// it aligns the CustomView to the center of the ImageEditor by adjusting its position and dimensions.
    /// </remarks>
    private void OnCustomViewSizeChanged(object? sender, EventArgs e)
    {
        // A view with no size yet and no left margin is treated as first load and centred.
        if ((((VisualElement)customView!).Width <= 0 || ((VisualElement)customView!).Height <= 0) && customView!.Margin.Left <= 0)
        {
            // Align the custom view in the center while loading.
            AlignCustomView(true);
        }
        else if (Clip is RectangleGeometry clipRectGeometry && ((VisualElement)customView!).Width > 0 && ((VisualElement)customView!).Height > 0)
        {
            var sourceRect = clipRectGeometry.Rect;
            var sourceWidth = sourceRect.Width;
            var sourceHeight = sourceRect.Height;
            // When the layout is resized, size and margins are scaled by the ratio of the new size
            // to the previous clip size; going from 400 to 800 wide doubles the width and left
            // margin.
            var ratioX = Width / sourceWidth;
            var ratioY = Height / sourceHeight;
            var newWidth = ((VisualElement)customView!).WidthRequest * ratioX;
            var newHeight = ((VisualElement)customView!).HeightRequest * ratioY;
            ((VisualElement)customView!).WidthRequest = Math.Max(0, newWidth);
            ((VisualElement)customView!).HeightRequest = Math.Max(0, newHeight);
            customView!.Margin = new Thickness(customView!.Margin.Left * ratioX, customView!.Margin.Top * ratioY,
                customView!.Margin.Right * ratioX, customView!.Margin.Bottom * ratioY);
        }

        // The clip is reset every time so it records this size as the reference for the next
        // resize.
        Clip = new RectangleGeometry(new Rect(0, 0, Width, Height));
    }

    /// <summary>
    /// Sets the selected custom view while touched down on editor screen.
    /// </summary>
    /// <param name="pressedPoint">Specifies the pressed path of the custom view.</param>
    private void SetPressedDetails(Point pressedPoint)
    {
        isEditingEnabled = true;

        this.pressedPoint = pressedPoint;
        // The rotation at press time is the base that the rotate gesture adds to.
        currentRotation = ((VisualElement)customView!).Rotation;
    }

    /// <summary>
    /// Flips a touch point horizontally or vertically based on the current RotationX and RotationY properties.
    /// </summary>
    /// <param name="touchPoint">The touch point to be flipped.</param>
    /// <returns>The flipped touch point based on the RotationX and RotationY properties.</returns>
    private Point FlipTouchPoint(Point touchPoint)
    {
        // Any non-zero RotationX is treated as a vertical flip, matching TransformView, which only
        // sets 0 or 180.
        if (RotationX != 0)
        {
            //If RotationX is applied, the touchpoint will be flip in vertical direction
            touchPoint.Y = Height - touchPoint.Y;
        }

        if (RotationY != 0)
        {
            //If RotationY is applied, the touchpoint will be flip in horizontal direction 
            touchPoint.X = Width - touchPoint.X;
        }
        return touchPoint;
    }

    /// <summary>
    /// Enables the edit for the selected custom view.
    /// </summary>
    /// <param name="isEditingEnabled">Specifies whether edit is enabled or not.</param>
    /// <param name="isAdd">Specifies whether the action is add or not.</param>
    private void EnableEditing(bool isEditingEnabled, bool isAdd)
    {
        this.isEditingEnabled = isEditingEnabled;
        if (isEditingEnabled)
        {
            annotationCache = GetAnnotationCacheDetails(isAdd);
            // The z-index at edit start is kept so a reorder while editing counts as a change.
            annotationCache.OldZIndex = annotationLayout.GetCurrentZIndex(this!);
        }
        else
        {
            if (annotationCache != null)
            {
                // Added annotations always get an undo entry; edited ones only when something
                // actually changed.
                if (annotationCache.CacheAction == AnnotationCacheAction.Add || IsAnnotationCachePropertyChanged())
                {
                    var editAction = new EditorAction();
                    editAction.Action = ToolbarAction.CustomView;
                    if (annotationCache.RelativeRect == null)
                    {
                        annotationCache.RelativeRect = GetRelativeMargin();
                    }
                    editAction.AnnotationCache = annotationCache;
                    editAction.AnnotationCache.CurrentZIndex = annotationLayout.GetCurrentZIndex(this!);
                    toolbarActions!.PushUndoStack(editAction, false);
                }
                annotationCache = null;
            }
            
            // Shape settings are cleared on every disable, whether or not an undo entry was
            // pushed.
            toolbarActions!.UpdateShapeSettings(null, null);
            ResetPressedDetails();
        }
    }

    /// <summary>
    /// Gets whether the annotation cache value is changed or not.
    /// </summary>
    /// <returns>Returns whether the annotation cache value is changed or not.</returns>
    private bool IsAnnotationCachePropertyChanged()
    {
        if (annotationCache == null)
        {
            return false;
        }

        // Check whether the relative margin is changed or not.
        if (annotationCache.RelativeRect != null)
        {
            var cachedRect = annotationCache.RelativeRect.Value;
            var currentRect = GetRelativeMargin();
            // Positions are compared to three decimals so tiny floating-point drift is not
            // recorded as an edit.
            if (Math.Round(cachedRect.X, 3) != Math.Round(currentRect.X, 3) || Math.Round(cachedRect.Y, 3) != Math.Round(currentRect.Y, 3)
                || Math.Round(cachedRect.Width, 3) != Math.Round(currentRect.Width, 3) || Math.Round(cachedRect.Height, 3) != Math.Round(currentRect.Height, 3))
            {
                return true;
            }
        }
        
        // Check whether the custom view rotation, size or Z-Index are changed or not.
        if (annotationCache.Rotation != ((VisualElement)customView!).Rotation || annotationCache.CustomViewSize.Width != ((VisualElement)customView!).WidthRequest 
            || annotationCache.CustomViewSize.Height != ((VisualElement)customView!).HeightRequest || annotationCache.CustomViewMargin != customView.Margin || 
            annotationCache.OldZIndex != annotationLayout.GetCurrentZIndex(this!))
        {
            return true;
        }

        // Check whether the annotation settings are changed or not.
        var cacheAnnotationSettings = annotationCache.AnnotationSettings;
        if (cacheAnnotationSettings != null && IsCustomViewSettingsChanged(cacheAnnotationSettings))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Align the position of custom view while loading to the middle of editor or while dragging.
    /// </summary>
    /// <param name="isLoading">Specifies whether the align is called on loading or not.</param>
    /// <param name="x">Specifies the X axis position of custom view.</param>
    /// <param name="y">Specifies the Y axis position of custom view.</param>
    private void AlignCustomView(bool isLoading = false, double x = 0, double y = 0)
    {
        if (isLoading)
        {
            var size = customView!.ComputeDesiredSize(double.PositiveInfinity, double.PositiveInfinity);
            // Calculate the X and Y position to align the custom view in the center.
            x = ((Width / 2) - (size.Width / 2));
            y = ((Height / 2) - (size.Height / 2));
            // Bounds, when set, overrides centring; its X and Y are fractions of the layout size.
            if (annotationSettings!.Bounds != Rect.Zero)
            {
                // Align the custom view based on the absolute layout bounds position.
                x = Width * annotationSettings!.Bounds.X;
                y = Height * annotationSettings!.Bounds.Y;
            }
        }
        else
        {
            // Make sure the value is not less than 0.
            x = x < 0 ? 0 : x;
            y = y < 0 ? 0 : y;
        }
        customView!.Margin = new Thickness(x, y, 0, 0);
    }

    /// <summary>
    /// Gets the cached annotation details for Undo, Redo, Edit and Reset functionality.
    /// </summary>
    /// <returns>Returns the annotation cache details.</returns>
    private AnnotationCache GetAnnotationCacheDetails(bool isAdd = false)
    {
        AnnotationCache annotationCache = new AnnotationCache();

        if (isAdd)
        {
            annotationCache.CacheAction = AnnotationCacheAction.Add;
        }
        else
        {
            annotationCache.CacheAction = AnnotationCacheAction.PropertyChange;
            // Only a property change stores the relative position; an add has no earlier position
            // to return to.
            annotationCache.RelativeRect = GetRelativeMargin();
        }

        annotationCache.Rotation = ((VisualElement)customView!).Rotation;
        annotationCache.CustomViewMargin = customView!.Margin;
        annotationCache.CustomViewSize = new Size(((VisualElement)customView!).WidthRequest, ((VisualElement)customView!).HeightRequest);
        annotationCache.CustomView = customView;
        annotationCache.AnnotationId = customViewID;
        annotationCache.OldViewSize = DesiredSize;
        // Settings are cloned so later edits to the live settings do not change the cached state.
        annotationCache.AnnotationSettings = ImageHelper.CloneAnnotationSettings(annotationSettings);

        return annotationCache;
    }

    /// <summary>
    /// Resets the selected annotation item.
    /// </summary>
    private void ResetPressedDetails()
    {
        isTransformPressed = false;
        pressedPoint = null;

        InvalidateDrawable();
        isEditingEnabled = false;
    }

    /// <summary>
    /// Sets the position of the custom view when it has been added by API or Undo actions.
    /// </summary>
    private void SetCustomViewInitialPosition(AnnotationCache? annotationCache)
    {
        if (annotationCache != null)
        {
            // Explicit margin, size and rotation are applied first, then the relative position, if
            // present, replaces the margin scaled to the layout size it was saved at.
            customView!.Margin = annotationCache.CustomViewMargin;
            ((VisualElement)customView!).WidthRequest = annotationCache.CustomViewSize.Width;
            ((VisualElement)customView!).HeightRequest = annotationCache.CustomViewSize.Height;
            ((VisualElement)customView!).Rotation = annotationCache.Rotation;

            if (annotationCache.RelativeRect != null)
            {
                // When the custom view has been added by undo action, need to align it to last saved position.
                var left = annotationCache.RelativeRect.Value.X * annotationCache.OldViewSize.Width;
                var top = annotationCache.RelativeRect.Value.Y * annotationCache.OldViewSize.Height;
                AlignCustomView(false, left, top);
            }
        }
        else if (annotationSettings!.Bounds != Rect.Zero)
        {
            // If the position of the custom view is customized through the Bounds property.
            customView!.WidthRequest = annotationSettings!.Bounds.Width * imageEditorInfo!.ImageRenderedSize.Width;
            customView!.HeightRequest = annotationSettings!.Bounds.Height * imageEditorInfo!.ImageRenderedSize.Height;
            SetEditorSettingsBounds();
        }
    }

    /// <summary>
    /// Sets the path in relative for custom view to align the path,size and rotation on changing of size of ImageEditor.
    /// </summary>
    private void SetEditorSettingsBounds()
    {
        // With All flags every part of Bounds is read as proportional.
        AbsoluteLayout.SetLayoutFlags(customView!, AbsoluteLayoutFlags.All);
        AbsoluteLayout.SetLayoutBounds(customView!, annotationSettings!.Bounds);
    }

    /// <summary>
    /// Sets the CustomView appearance settings.
    /// </summary>
    private void SetCustomViewSettings()
    {
        // To rotate the custom view based on the specified rotation angle.
        if (annotationSettings!.RotationAngle != 0)
        {
            ((VisualElement)customView!).Rotation = annotationSettings!.RotationAngle;
        }

        customView!.HorizontalOptions = LayoutOptions.Start; //So that the customview will be aligned to Top left.
        customView!.VerticalOptions = LayoutOptions.Start;
    }

    /// <summary>
    /// Set wire events.
    /// </summary>
    private void WireEvents()
    {
        SizeChanged += OnCustomViewSizeChanged;
        // Removing before adding keeps a single handler if settings are wired again.
        annotationSettings!.PropertyChanged -= OnAnnotationPropertyChanged;
        annotationSettings!.PropertyChanged += OnAnnotationPropertyChanged;
    }

    private void OnAnnotationPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == ImageEditorAnnotationSettings.BoundsProperty.PropertyName)
        {
            SetEditorSettingsBounds();
        }
        else if (e.PropertyName == ImageEditorAnnotationSettings.IdProperty.PropertyName)
        {
            if (annotationSettings != null)
            {
                customViewID = annotationSettings!.Id;
            }
        }
    }

    #endregion Private Methods
}
