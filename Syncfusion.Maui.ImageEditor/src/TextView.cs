using System.ComponentModel;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
#if __ANDROID__
using AndroidX.AppCompat.Widget;
#endif

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Represents the text view that has to be added inside the annotation layout to show text.
    /// </summary>
    internal partial class TextView : SfContentView, IAnnotationView
    {
        #region Fields

        /// <summary>
        /// Holds the toolbar actions.
        /// </summary>
        private IToolbarActions toolbarActions;

        /// <summary>
        /// Textbox to enter the input text.
        /// </summary>
        private CustomEditor editor;

        /// <summary>
        /// Textview settings.
        /// </summary>
        private ImageEditorTextSettings textSettings;

        /// <summary>
        /// The image editing info.
        /// </summary>
        private IImageEditor imageEditorInfo;

        /// <summary>
        /// Holds the annotations cache.
        /// </summary>
        private AnnotationCache annotationCache;

        /// <summary>
        /// Holds the bounds of the transform (rotate and resize) indicator.
        /// </summary>
        private Rect transformEdge;

        /// <summary>
        /// A value indicating whether the transform indicator is pressed or not.
        /// </summary>
        private bool isTransformPressed;

        /// <summary>
        /// Holds the pressed point.
        /// </summary>
        private Point? pressedPoint;

        /// <summary>
        /// Holds the editor position used for the transform operation.
        /// </summary>
        private Rect editorPosition;

        /// <summary>
        /// A value indicating whether the text view editing mode is enabled or not.
        /// </summary>
        private bool isEditingEnabled;

        /// <summary>
        /// Holds the cot proxy class instance for the class, to avoid memory leaking issues.
        /// </summary>
        private SfTextViewProxy proxy;

        /// <summary>
        /// A value indicating whether the text view was double tapped or not.
        /// </summary>
        private bool isDoubleTapped;

        /// <summary>
        /// A value indicating whether the focus is requested manually or not.
        /// </summary>
        private bool isManualFocus;

        /// <summary>
        /// Holds the text annotation id.
        /// </summary>
        private object textId;

        /// <summary>
        /// A value representing the current rotation.
        /// </summary>
        private double currentRotation;

        /// <summary>
        /// Holds the editor size.
        /// </summary>
        private Size editorSize;

        /// <summary>
        /// The annotation layout information.
        /// </summary>
        private IAnnotationLayout annotationLayoutInfo;

        /// <summary>
        /// A value indicating whether the settings property is changed internally or not.
        /// </summary>
        private bool isInternalPropertyChange;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TextView"/> class.
        /// </summary>
        /// <param name="inputAnnotationInfo">The annotation layout information.</param>
        /// <param name="inputImageEditorInfo">Instance of image editor information.</param>
        /// <param name="inputText">User entered text.</param>
        /// <param name="inputTextSettings">Text setting to be used for text annotation.</param>
        /// <param name="inputAnnotationCache">Cache to be used for text annotation.</param>
        /// <param name="inputToolbarActions">Instance of toolbarActions.</param>
        internal TextView(
            IAnnotationLayout inputAnnotationInfo,
            IImageEditor inputImageEditorInfo,
            string? inputText,
            ImageEditorTextSettings inputTextSettings,
            AnnotationCache inputAnnotationCache,
            IToolbarActions inputToolbarActions)
        {
            this.proxy = new SfTextViewProxy(this);
            this.annotationLayoutInfo = inputAnnotationInfo;
            base.DrawingOrder = DrawingOrder.AboveView;
            this.imageEditorInfo = inputImageEditorInfo;
            this.toolbarActions = inputToolbarActions;
            if (inputAnnotationCache != null)
            {
                this.textId = inputAnnotationCache.AnnotationId ?? this.GetHashCode();
                inputText = inputAnnotationCache.Text;
                if (inputAnnotationCache.AnnotationSettings is ImageEditorTextSettings textSetting)
                {
                    inputTextSettings = textSetting;
                }
            }

            this.textSettings = inputTextSettings ?? new ImageEditorTextSettings();
            if (this.textId == null)
                textId = this.textSettings.Id != null ? this.textSettings.Id : this.GetHashCode();

            this.textSettings.Id = textId;
            editor = new CustomEditor { Text = inputText };
            Content = editor;
            this.SetEditorSettings();
            this.SetInitialEditorPosition(inputAnnotationCache);
            WireEvent(inputAnnotationCache != null);
        }

        #endregion

        #region IAnnotationView implementation

        /// <summary>
        /// Gets the annotation ID.
        /// </summary>
        /// <value>Returns the annotation ID.</value>
        object IAnnotationView.AnnotationId => textId;

        /// <summary>
        /// Gets the annotation shape.
        /// </summary>
        /// <value>Returns the annotation shape.</value>
        AnnotationShape IAnnotationView.AnnotationShape => AnnotationShape.Rectangle;

        /// <summary>
        /// Check whether the given point is part of annotation.
        /// </summary>
        /// <param name="touchPoint">Touch point with respect to annotation layout.</param>
        /// <returns>True if the touch point is part of annotation.</returns>
        bool IAnnotationView.ContainsTouchPoint(Point touchPoint)
        {
            if (!(this.textSettings.AllowDrag || this.textSettings.AllowResize || this.textSettings.IsEditable || this.textSettings.IsRotatable))
            {
                return false;
            }

            touchPoint = this.FlipTouchPoint(touchPoint);

            if (this.transformEdge.Contains(touchPoint))
            {
                this.isTransformPressed = true;
                SetPressedDetails(touchPoint);
                return true;
            }

            var editorRect = editor.Bounds;
            Point touchPointForActualImage = ImageHelper.GetActualTouchPoint(touchPoint, this.imageEditorInfo.IsRTL, this.imageEditorInfo.ImageRenderedSize.Width);
            if (editor.Scale != 0)
            {
                editorRect = this.GetEditorRect();
            }

            if (editorRect.Contains(touchPoint))
            {
                this.SetPressedDetails(touchPoint);
                return true;
            }
            else
            {
                EnableDisableTextEditing(false, false).ConfigureAwait(true);
                return false;
            }
        }

        /// <summary>
        /// Perform the operation when double tap occurs.
        /// </summary>
        void IAnnotationView.OnDoubleTap()
        {
            this.EnableDisableTextEditing(true, false).ConfigureAwait(false);
            this.isDoubleTapped = true;

            // Getting focus at every tap needs to the removed.
            // To open keyboard after single tap and close while selecting other option.
            this.RequestEditorFocus(this.textSettings.IsEditable);
        }

        /// <summary>
        /// Called when the annotation touch event is propogated.
        /// </summary>
        /// <param name="e">The events data.</param>
        /// <returns>Returns true if the touch operation is processed in annotation, otherwise false.</returns>
        bool IAnnotationView.OnTouch(Syncfusion.Maui.Core.Internals.PointerEventArgs e)
        {
            if (this.isDoubleTapped)
            {
                if (e.Action == PointerActions.Cancelled)
                {
                    this.isDoubleTapped = false;
                }

                return false;
            }

            Point touchPoint = e.TouchPoint;
            touchPoint = this.FlipTouchPoint(touchPoint);
            if (e.Action == PointerActions.Pressed)
            {
                /* Press event could be handled here.
                 * If the touch point is not part of annotation we dont need to handle other events.
                 * This event handles only the first touch down.
                 */
                if (!((IAnnotationView)this).ContainsTouchPoint(e.TouchPoint))
                {
                    // Skip other actions of the annotation.
                    return true;
                }
            }
            else if (this.pressedPoint != null)
            {
                if (e.Action == PointerActions.Moved)
                {
                    if (this.pressedPoint != touchPoint)
                    {
                        if (this.annotationCache != null && !this.annotationCache.RelativeRect.HasValue)
                        {
                            this.annotationCache.RelativeRect = this.GetRelativeMargin();
                        }

                        this.EnableDisableTextEditing(false, false).ConfigureAwait(true);
                    }

                    if (this.isTransformPressed && (this.textSettings.AllowResize || this.textSettings.IsRotatable))
                    {
                        if (Math.Abs(this.pressedPoint.Value.X - touchPoint.X) > 1 && Math.Abs(this.pressedPoint.Value.Y - touchPoint.Y) > 1)
                        {
                            double tempTouchPointX = touchPoint.X - this.editorPosition.Center.X;
                            double tempTouchPointY = touchPoint.Y - this.editorPosition.Center.Y;

                            // Touch angle changes for rotate and resize
                            if (this.textSettings.IsRotatable)
                            {
                                double x = (tempTouchPointX * Math.Cos(-this.currentRotation * (Math.PI / 180))) - (tempTouchPointY * Math.Sin(-this.currentRotation * (Math.PI / 180)));
                                double y = (tempTouchPointX * Math.Sin(-this.currentRotation * (Math.PI / 180))) + (tempTouchPointY * Math.Cos(-this.currentRotation * (Math.PI / 180)));
                                var angleRadians = Math.Atan2(y, x);
                                var angle = angleRadians * (180 / Math.PI);
                                var originAngle = Math.Atan2(this.editorPosition.Bottom - this.editorPosition.Center.Y, this.editorPosition.Right - this.editorPosition.Center.X) * (180 / Math.PI);
                                angle -= originAngle;
                                editor.Rotation = (this.currentRotation + angle) % 360;
                            }

                            if (this.textSettings.AllowResize)
                            {
                                // Rotate the resized point
                                double x = (tempTouchPointX * Math.Cos(-editor.Rotation * (Math.PI / 180))) - (tempTouchPointY * Math.Sin(-editor.Rotation * (Math.PI / 180)));
                                double y = (tempTouchPointX * Math.Sin(-editor.Rotation * (Math.PI / 180))) + (tempTouchPointY * Math.Cos(-editor.Rotation * (Math.PI / 180)));

                                var xScale = Math.Abs(x) / (editor.Width / 2);
                                var yScale = Math.Abs(y) / (editor.Height / 2);
                                var minScale = Math.Min(xScale, yScale);
                                editor.Scale = minScale;
                            }

                            this.InvalidateDrawable();
                        }
                    }
                    else
                    {
                        if (this.textSettings.AllowDrag)
                        {
                            double tempTouchPointX = touchPoint.X - this.pressedPoint.Value.X;
                            double tempTouchPointY = touchPoint.Y - this.pressedPoint.Value.Y;
                            double left = editor.Margin.Left + tempTouchPointX;
                            double top = editor.Margin.Top + tempTouchPointY;
                            if (tempTouchPointX != 0 || tempTouchPointY != 0)
                            {
                                this.AlignTextView(false, left, top);
                                this.InvalidateDrawable();
                            }

                            this.pressedPoint = touchPoint;
                        }
                    }
                }
                else
                {
                    this.isTransformPressed = false;
                    this.pressedPoint = null;
                    this.InvalidateDrawable();
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Isolates the cache.
        /// </summary>
        /// <returns>Cache details.</returns>
        AnnotationCache IAnnotationView.GetAnnotationDetails()
        {
            return this.GetAnnotationCacheDetails();
        }

        /// <summary>
        /// Reset the annotation to the given cache.
        /// </summary>
        /// <param name="inputCache">Cache object to be reset.</param>
        /// <returns>True if the undo is handled.</returns>
        bool IAnnotationView.ResetEdit(AnnotationCache inputCache)
        {
            if (inputCache == null)
            {
                inputCache = this.annotationCache;
            }

            if (inputCache == null)
            {
                return false;
            }

            if (inputCache.CacheAction == AnnotationCacheAction.Add)
            {
                return true;
            }

            if (inputCache.RelativeRect != null)
            {
                this.AlignTextView(false, inputCache.RelativeRect.Value.X * this.Width, inputCache.RelativeRect.Value.Y * this.Height);
            }

            if (inputCache.AnnotationSettings is ImageEditorTextSettings cachedTextSettings)
            {
                this.textSettings = cachedTextSettings;
                this.editor.HorizontalTextAlignment = cachedTextSettings.TextAlignment;
                this.editor.TextColor = cachedTextSettings.TextStyle.TextColor;
                this.editor.PlaceholderColor = cachedTextSettings.TextStyle.TextColor;
                this.editor.FontSize = ImageHelper.GetTextFontSize(cachedTextSettings.TextStyle.FontSize, false);
                this.editor.FontFamily = cachedTextSettings.TextStyle.FontFamily;
                this.editor.FontAttributes = cachedTextSettings.TextStyle.FontAttributes;

                var colorcachedTextSettings = ImageHelper.BrushToColorConverter(cachedTextSettings.Background);
#if __ANDROID__
                if (this.editor.Handler is not null &&
                   this.editor.Handler.PlatformView is AppCompatEditText customEditor)
                {
                    NativeHelper.SetEditorBackground(colorcachedTextSettings, customEditor, cachedTextSettings.Opacity);
                }
#endif
            }

            this.editor.Text = inputCache.Text;
            this.editor.Rotation = inputCache.Rotation;
            this.editor.Scale = inputCache.TextScale;
            this.annotationCache = null;
            this.InvalidateDrawable();
            return false;
        }

        /// <summary>
        /// Pushes the operation to the undo stack.
        /// </summary>
        void IAnnotationView.PushRemoveUndoAction()
        {
            if ((this.annotationCache != null) && this.annotationCache.CacheAction == AnnotationCacheAction.Add)
            {
                return;
            }

            EditorAction action = new EditorAction();
            action.Action = ToolbarAction.Text;
            action.AnnotationCache = this.annotationCache ?? this.GetAnnotationCacheDetails(false);
            action.AnnotationCache.CacheAction = AnnotationCacheAction.Remove;
            this.toolbarActions.PushUndoStack(action, false);
        }

        /// <summary>
        /// Enables the editing for selected annotations.
        /// </summary>
        /// <param name="isEnableEditing">A value indicating whether the editing mode has to be enabled or not.</param>
        /// <param name="isFromCache">A value indicating whether the action is from cache.</param>
        /// <param name="isToolbarOpen">A value indicating whether the toolbar is opened or not.</param>
        /// <param name="shouldDispose">A value indicating whether the text editing needs to be disabled.</param>
        void IAnnotationView.EnableEditing(bool isEnableEditing, bool isFromCache, bool isToolbarOpen, bool shouldDispose)
        {
            this.EnableEditing(isEnableEditing, isFromCache);
            if (isToolbarOpen)
            {
                this.InvalidateDrawable();
            }
        }

        /// <summary>
        /// Transforms the current annotation.
        /// </summary>
        /// <param name="angle">Angle value.</param>
        /// <param name="flipDirection">Direction to transform operation.</param>
        void IAnnotationView.TransformView(double angle, ImageFlipDirection? flipDirection)
        {
            if (angle != 0)
            {
                return;
            }

            if (flipDirection == ImageFlipDirection.Horizontal)
            {
                this.RotationY = (this.RotationY + 180) % 360;
            }
            else if (flipDirection == ImageFlipDirection.Vertical)
            {
                this.RotationX = (this.RotationX + 180) % 360;
            }
        }

        /// <summary>
        /// Triggered when the annotation settings property is changed for an annotation.
        /// </summary>
        /// <param name="propertyName">The property name of annotation settings.</param>
        /// <param name="newValue">Changed value.</param>
        void IAnnotationView.UpdateAnnotationSettingsChange(string propertyName, object? newValue)
        {
            this.isInternalPropertyChange = true;

            /* this.textSettings.RaisePropertyChanged property changed is already triggered when we update that property on Macro/Callback
             * No need to handle here, just returning as Cleared action is not tested throughly. */

            if (propertyName == ImageEditorTextSettings.TextAlignmentProperty.PropertyName)
            {
                this.textSettings.TextAlignment = (newValue as TextAlignment?) ?? TextAlignment.Start;
#if __ANDROID__
                if (this.editor.Handler is not null
                    && this.editor.Handler.PlatformView is AppCompatEditText customEditor)
                {
                    customEditor.JustificationMode = Android.Text.JustificationMode.InterWord;
                }
#endif

                this.editor.HorizontalTextAlignment = this.textSettings.TextAlignment;
            }
            else if (propertyName == ImageEditorTextSettings.IsEditableProperty.PropertyName)
            {
                this.textSettings.IsEditable = (newValue as bool?) ?? true;
                this.editor.IsReadOnly = !this.textSettings.IsEditable;
            }
            else if (propertyName == ImageEditorAnnotationSettings.IsRotatableProperty.PropertyName)
            {
                this.textSettings.IsRotatable = (newValue as bool?) ?? true;
            }
            else if (propertyName == ImageEditorAnnotationSettings.RotationAngleProperty.PropertyName)
            {
                this.textSettings.RotationAngle = (newValue as double?) ?? 0.0;
                editor.Rotation = this.textSettings.RotationAngle;
            }
            else if (propertyName == ImageEditorTextSettings.TextStyleProperty.PropertyName)
            {
                // Removing is not work.Its a reason we are validating the object is empty.
                this.textSettings.TextStyle = (newValue as ImageEditorTextStyle) ?? new ImageEditorTextStyle();
                this.editor.FontSize = ImageHelper.GetTextFontSize(this.textSettings.TextStyle.FontSize, false);
                this.editor.FontFamily = this.textSettings.TextStyle.FontFamily;
                this.editor.FontAttributes = this.textSettings.TextStyle.FontAttributes;
                this.editor.TextColor = this.textSettings.TextStyle.TextColor;
                this.InvalidateView();

                // textStyle change is handled in below properties.
                this.textSettings.TextStyle.PropertyChanged += this.proxy.OnTextSettingsPropertyChanged;
            }
            else if (propertyName == ImageEditorTextSettings.BackgroundProperty.PropertyName)
            {
                this.textSettings.Background = (newValue as Brush) ?? Brush.Transparent;
                var editorBackgroundColor = ImageHelper.BrushToColorConverter(this.textSettings.Background);
#if __ANDROID__
                if (this.editor.Handler is not null &&
                   this.editor.Handler.PlatformView is AppCompatEditText customEditor)
                {
                    NativeHelper.SetEditorBackground(editorBackgroundColor, customEditor, this.textSettings.Opacity);
                }
#endif

                this.InvalidateView();
            }
            else if (propertyName == ImageEditorTextStyle.FontSizeProperty.PropertyName)
            {
                this.textSettings.TextStyle.FontSize = (newValue as double?) ?? 30;
                this.editor.FontSize = ImageHelper.GetTextFontSize(this.textSettings.TextStyle.FontSize, false);
                this.InvalidateView();
            }
            else if (propertyName == ImageEditorTextStyle.FontFamilyProperty.PropertyName)
            {
                string fontFamily = (string?)newValue ?? string.Empty;
                if (fontFamily == "DefaultText")
                {
                    fontFamily = string.Empty;
                }

                this.textSettings.TextStyle.FontFamily = fontFamily;

                // Platform specific font selection will be in NativeHelper class.
                if (this.editor.FontFamily != this.textSettings.TextStyle.FontFamily)
                {
                    this.editor.FontFamily = this.textSettings.TextStyle.FontFamily;
                    this.InvalidateView();
                }
            }
            else if (propertyName == ImageEditorTextStyle.FontAttributesProperty.PropertyName)
            {
                this.textSettings.TextStyle.FontAttributes = (newValue as FontAttributes?) ?? FontAttributes.None;
                this.editor.FontAttributes = this.textSettings.TextStyle.FontAttributes;
                this.InvalidateView();
            }
            else if (propertyName == ImageEditorTextStyle.TextColorProperty.PropertyName)
            {
                this.textSettings.TextStyle.TextColor = (newValue as Color) ?? Colors.Black;
                this.editor.TextColor = this.textSettings.TextStyle.TextColor;
                this.editor.PlaceholderColor = this.textSettings.TextStyle.TextColor;
                this.InvalidateView();
            }
            else if (propertyName == ImageEditorAnnotationSettings.BoundsProperty.PropertyName)
            {
                this.textSettings.Bounds = (newValue as Rect?) ?? Rect.Zero;
                this.SetEditorSettingsBounds();
            }
            else if (propertyName == ImageEditorAnnotationSettings.OpacityProperty.PropertyName)
            {
                var backgroundColor = ImageHelper.BrushToColorConverter(this.textSettings.Background);
                var opacity = (float)(newValue as double? ?? 1);
                this.textSettings.Opacity = opacity;
#if __ANDROID__
                if (this.editor.Handler is not null &&
                   this.editor.Handler.PlatformView is AppCompatEditText customEditor)
                {
                    NativeHelper.SetEditorBackground(backgroundColor, customEditor, opacity);
                }
#endif
            }
            else if (propertyName == ImageEditorAnnotationSettings.AllowResizeProperty.PropertyName)
            {
                this.textSettings.AllowResize = (newValue as bool?) ?? true;
                this.editor.AutoSize = this.textSettings.AllowResize ? EditorAutoSizeOption.TextChanges : EditorAutoSizeOption.Disabled;
            }
            else if (propertyName == ImageEditorAnnotationSettings.AllowDragProperty.PropertyName)
            {
                this.textSettings.AllowDrag = (newValue as bool?) ?? true;
            }
            else if (propertyName == ImageEditorAnnotationSettings.IdProperty.PropertyName)
            {
                this.textSettings.Id = newValue ?? this.textId; // for unique id textId has to be assigned, since annotation settings id will be same always.
                this.textId = this.textSettings.Id;
            }

            this.isInternalPropertyChange = false;
        }

        /// <summary>
        /// Raises selected / unselected events.
        /// </summary>
        /// <param name="isSelectedEvent">TRUE if selected event needs to be raised else FALSE.</param>
        void IAnnotationView.RaiseAnnotationSelectedEvents(bool isSelectedEvent)
        {
            var oldSettings = ImageHelper.CloneTextSettings(this.textSettings);
            var newSettings = isSelectedEvent ?
                this.imageEditorInfo.RaiseAnnotationSelectedEvent(new AnnotationSelectedEventArgs { AnnotationSettings = this.textSettings }).AnnotationSettings :
                this.imageEditorInfo.RaiseAnnotationUnselectedEvent(new AnnotationUnselectedEventArgs { AnnotationSettings = this.textSettings }).AnnotationSettings;
            if (newSettings is ImageEditorTextSettings textSettings && this.IsTextSettingsChanged(oldSettings))
            {
                this.textSettings = textSettings;
                this.SetEditorSettings();
                this.InvalidateView();
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// To draw the canvas for the text annotation, in text editing modes. 
        /// </summary>
        /// <param name="canvas">Canvas information.</param>
        /// <param name="dirtyRect">Rect information.</param>
        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            if (!this.isEditingEnabled)
            {
                // Drawing the selection is not needed always.
                // At that time the allocation of resources and draw calls will be used.
                // This will copromise performance. Rectangle for selection is not needed when editing is disabled.
                return;
            }

            // SaveState the canvas
            canvas.SaveState();
            if (this.imageEditorInfo.IsRTL)
            {
                canvas.Translate(dirtyRect.Width, 0);
                canvas.Scale(-1.0f, 1.0f);
            }

            // Apply rotation transformation
            if (this.editor.Rotation != 0)
            {
                double centerX = editor.X + editor.Width / 2;
                double centerY = editor.Y + editor.Height / 2;
                canvas.Rotate((float)this.editor.Rotation, (float)centerX, (float)centerY);
            }

            Rect rect = editor.Bounds;
            if (this.textSettings.Bounds != Rect.Zero)
            {
                rect = this.GetRelativeRect();
            }
            else
            {
                rect = this.GetEditorRect();
            }

            // Set selection stroke size
            canvas.StrokeSize = 2f;
            canvas.StrokeColor = ImageHelper.BrushToColorConverter(imageEditorInfo.SelectionStroke);

            // Apply dash patter
            canvas.StrokeDashPattern = new float[] { (float)2, 2 };
            canvas.StrokeDashOffset = 1; // Gap between start and dash start

            // Draw rectangle
            canvas.DrawRectangle(rect);

            // Remove Dash pattern
            canvas.StrokeDashPattern = null;

            // Set highlight fill color
            if (this.textSettings.AllowResize || this.textSettings.IsRotatable)
            {
                canvas.FillColor = ImageHelper.BrushToColorConverter(this.imageEditorInfo.SelectionStroke);
                Point editorEdgePoint = new Point(rect.Right, rect.Bottom);

                // Draw circle at the selection bottom-right, when the text editor is rotated and resized.
                double highlightCornerRadius = editor.Scale < 1 ? ImageHelper.GetHightlightCornerRadius() * editor.Scale : ImageHelper.GetHightlightCornerRadius();
                canvas.FillCircle(editorEdgePoint, highlightCornerRadius);
                this.SetTransformEdge(rect);
            }

            // Restore SaveState of canvas
            canvas.RestoreState();
        }

        /// <inheritdoc/>
        protected override Size ArrangeContent(Rect bounds)
        {
            base.ArrangeContent(bounds);
            // Ensure the content area is exactly what is passed in
            return bounds.Size;
        }

        /// <inheritdoc/>
        protected override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            // Measure children within the provided size
            base.MeasureContent(widthConstraint, heightConstraint);
            return new Size(widthConstraint, heightConstraint);
        }

        #endregion

        #region Events

        /// <summary>
        /// Wires the events.
        /// </summary>
        private void WireEvent(bool isFromCache)
        {
            this.editor.HandlerChanged += this.OnEditorHandlerChanged;
            this.editor.Unfocused += this.OnEditorUnfocused;
            this.editor.TextChanged += this.OnEditorTextChanged;
            this.editor.Focused += this.OnEditorFocused;
            this.SizeChanged += this.OnTextViewSizeChanged;
            this.editor.SizeChanged += this.OnEditorSizeChanged;
            if (!isFromCache)
            {
                // for the cached annotation this event is not required
                this.editor.Loaded += this.OnTextViewLoaded;
            }

            // Though we are not creating new object, while movement the clearing event is handled.
            this.textSettings.PropertyChanged -= this.OnTextSettingsPropertyChanged;
            this.textSettings.PropertyChanged += this.OnTextSettingsPropertyChanged;
            if (this.textSettings.TextStyle != null)
            {
                this.textSettings.TextStyle.PropertyChanged -= this.proxy.OnTextSettingsPropertyChanged;
                this.textSettings.TextStyle.PropertyChanged += this.proxy.OnTextSettingsPropertyChanged;
            }
        }

        /// <summary>
        /// Called when the text editor size changed.
        /// </summary>
        /// <param name="sender">The object which invoked the event.</param>
        /// <param name="e">The events data.</param>
        private void OnEditorSizeChanged(object? sender, EventArgs e)
        {
            // Catching the correct size of editor to calcute the margin.
            // From unfocusted or cache or old sample, we will get the default size.
            this.editorSize = new Size(this.editor.Width, this.editor.Height);
        }

        /// <summary>
        /// Called when the text editing settings are changed.
        /// </summary>
        /// <param name="sender">The object which invoked the event.</param>
        /// <param name="e">The event data.</param>
        private void OnTextSettingsPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Do not want to create the local variable to hold the value of this property.
            // Instead, we can just ignore the events caused by Internal changes.
            // Since, we are using code which will not trigger the internal changes.
            // This property works for developers want to clear layout.
            if (this.isInternalPropertyChange)
            {
                return;
            }

            if (e.PropertyName == ImageEditorTextSettings.TextAlignmentProperty.PropertyName)
            {
                // In maui, the textAlign will be updated on next paint.
                // We want to update this. Since we are updating when its rotatable.
                // For android, textAlign will be updated after editing/painting/cropping.
                // we need to set the jastification mode for better textAlign.
#if __ANDROID__
                if (this.editor.Handler is not null
                    && this.editor.Handler.PlatformView is AppCompatEditText customEditor)
                {
                    customEditor.JustificationMode = Android.Text.JustificationMode.InterWord;
                }
#endif

                this.editor.HorizontalTextAlignment = this.textSettings.TextAlignment;
            }
            else if (e.PropertyName == ImageEditorTextSettings.IsEditableProperty.PropertyName)
            {
                this.editor.IsReadOnly = !this.textSettings.IsEditable;
            }
            else if (e.PropertyName == ImageEditorAnnotationSettings.RotationAngleProperty.PropertyName)
            {
                if (this.textSettings.IsRotatable)
                {
                    editor.Rotation = this.textSettings.RotationAngle;
                }
            }
            else if (e.PropertyName == ImageEditorTextSettings.TextStyleProperty.PropertyName)
            {
                this.editor.FontSize = ImageHelper.GetTextFontSize(this.textSettings.TextStyle.FontSize, false);
                this.editor.FontFamily = this.textSettings.TextStyle.FontFamily;
                this.editor.FontAttributes = this.textSettings.TextStyle.FontAttributes;
                this.editor.TextColor = this.textSettings.TextStyle.TextColor;
                this.InvalidateView();

                // textStyle change is handled in below properties.
                this.textSettings.TextStyle.PropertyChanged += this.proxy.OnTextSettingsPropertyChanged;
            }
            else if (e.PropertyName == ImageEditorTextSettings.BackgroundProperty.PropertyName)
            {
                var editorBackgroundColor = ImageHelper.BrushToColorConverter(this.textSettings.Background);
#if __ANDROID__
                if (this.editor.Handler is not null &&
                   this.editor.Handler.PlatformView is AppCompatEditText customEditor)
                {
                    NativeHelper.SetEditorBackground(editorBackgroundColor, customEditor, this.textSettings.Opacity);
                }
#endif

                this.InvalidateView();
            }
            else if (e.PropertyName == ImageEditorTextStyle.FontSizeProperty.PropertyName)
            {
                this.editor.FontSize = ImageHelper.GetTextFontSize(this.textSettings.TextStyle.FontSize, false);
                this.InvalidateView();
            }
            else if (e.PropertyName == ImageEditorTextStyle.FontFamilyProperty.PropertyName)
            {
                // Platform specific font selection will be in NativeHelper class.
                if (this.editor.FontFamily != this.textSettings.TextStyle.FontFamily)
                {
                    this.editor.FontFamily = this.textSettings.TextStyle.FontFamily;
                    this.InvalidateView();
                }
            }
            else if (e.PropertyName == ImageEditorTextStyle.FontAttributesProperty.PropertyName)
            {
                this.editor.FontAttributes = this.textSettings.TextStyle.FontAttributes;
                this.InvalidateView();
            }
            else if (e.PropertyName == ImageEditorTextStyle.TextColorProperty.PropertyName)
            {
                this.editor.TextColor = this.textSettings.TextStyle.TextColor;
                this.editor.PlaceholderColor = this.textSettings.TextStyle.TextColor;
                this.InvalidateView();
            }
            else if (e.PropertyName == ImageEditorAnnotationSettings.BoundsProperty.PropertyName)
            {
                this.SetEditorSettingsBounds();
            }
            else if (e.PropertyName == ImageEditorAnnotationSettings.OpacityProperty.PropertyName)
            {
#if __ANDROID__
                if (this.editor.Handler is not null &&
                   this.editor.Handler.PlatformView is AppCompatEditText customEditor)
                {
                    NativeHelper.SetEditorBackground(ImageHelper.BrushToColorConverter(this.textSettings.Background), customEditor, this.textSettings.Opacity);
                }
#endif
            }
            else if (e.PropertyName == ImageEditorAnnotationSettings.AllowResizeProperty.PropertyName)
            {
                this.editor.AutoSize = this.textSettings.AllowResize ? EditorAutoSizeOption.TextChanges : EditorAutoSizeOption.Disabled;
            }
            else if (e.PropertyName == ImageEditorAnnotationSettings.IdProperty.PropertyName)
            {
                if (this.textSettings is not null)
                {
                    this.textId = this.textSettings.Id; // for unique id textId has to be assigned, since annotation settings id will be same always.
                }
            }

            // Drawing selection when textsettings are updated.
            this.InvalidateDrawable();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Enables or disables the text editing.
        /// </summary>
        /// <param name="isEnable">A value indicating whether the editing mode has to be enabled or not.</param>
        /// <param name="delayRequired">A value indicating whether delay is required or not.</param>
        private async Task EnableDisableTextEditing(bool isEnable, bool delayRequired)
        {
            if (editor.InputTransparent != !isEnable)
            {
                if (delayRequired)
                {
                    await Task.Delay(100);
                }

                this.editor.InputTransparent = !isEnable;
            }
        }

        /// <summary>
        /// Isolates the cache.
        /// </summary>
        /// <param name="isFromCache">A value indicating whether the cache is from cache or not.</param>
        /// <returns>Returns the cache details.</returns>
        private AnnotationCache GetAnnotationCacheDetails(bool isFromCache = false)
        {
            AnnotationCache cache = new AnnotationCache();
            if (isFromCache)
            {
                cache.CacheAction = AnnotationCacheAction.Add;
            }
            else
            {
                cache.CacheAction = AnnotationCacheAction.PropertyChange;
                cache.RelativeRect = this.GetRelativeMargin();
            }

            cache.Text = this.editor.Text;
            cache.TextScale = editor.Scale;
            cache.Rotation = editor.Rotation;
            cache.AnnotationId = this.textId;
            cache.OldViewSize = base.DesiredSize;
            cache.AnnotationMargin = editor.Margin; // to get the correct dimenssion (margin) for annotation.
            cache.AnnotationSettings = ImageHelper.CloneTextSettings(this.textSettings);
            return cache;
        }

        /// <summary>
        /// Verifies whether the annotation cache properties are changed or not.
        /// </summary>
        /// <returns>Returns true if the cache properties are changed, otherwise false.</returns>
        private bool IsAnnotationCachePropertyChanged()
        {
            if (this.annotationCache == null)
            {
                return false;
            }

            if ((this.annotationCache.RelativeRect != null) &&
                (Math.Round(this.annotationCache.RelativeRect.Value.X, 3) != Math.Round(this.GetRelativeMargin().X, 3) ||
                Math.Round(this.annotationCache.RelativeRect.Value.Y, 3) != Math.Round(this.GetRelativeMargin().Y, 3) ||
                Math.Round(this.annotationCache.RelativeRect.Value.Width, 3) != Math.Round(this.GetRelativeMargin().Width, 3) ||
                Math.Round(this.annotationCache.RelativeRect.Value.Height, 3) != Math.Round(this.GetRelativeMargin().Height, 3)))
            {
                return true;
            }
            else if (this.annotationCache.Text != this.editor.Text ||
                 this.annotationCache.Rotation != editor.Rotation ||
                 this.annotationCache.OldZIndex != this.annotationLayoutInfo.GetCurrentZIndex(this) ||
                 this.annotationCache.TextScale != editor.Scale ||
                 (this.annotationCache.AnnotationSettings is ImageEditorTextSettings textSettings && this.IsTextSettingsChanged(textSettings)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Verifies whether the text editing settings are changed or not.
        /// </summary>
        /// <param name="textSettings">Text editing settings to compare with existing settings.</param>
        /// <returns>Returns true if the given settings are not same as existing textSettings, otherwise false.</returns>
        private bool IsTextSettingsChanged(ImageEditorTextSettings textSettings)
        {
            return textSettings.TextAlignment != this.textSettings.TextAlignment
                || textSettings.RotationAngle != this.textSettings.RotationAngle
                || textSettings.IsRotatable != this.textSettings.IsRotatable
                || textSettings.IsEditable != this.textSettings.IsEditable
                || textSettings.Bounds != this.textSettings.Bounds
                || textSettings.AllowDrag != this.textSettings.AllowDrag
                || textSettings.AllowResize != this.textSettings.AllowResize
                || textSettings.Opacity != this.textSettings.Opacity
                || textSettings.Background != this.textSettings.Background
                || textSettings.TextStyle.TextColor != this.textSettings.TextStyle.TextColor
                || textSettings.TextStyle.FontSize != this.textSettings.TextStyle.FontSize
                || textSettings.TextStyle.FontFamily != this.textSettings.TextStyle.FontFamily
                || textSettings.TextStyle.FontAttributes != this.textSettings.TextStyle.FontAttributes;
        }

        /// <summary>
        /// Gets the editor rectangle including the selection corner size and the editor scale.
        /// </summary>
        /// <returns>Returns the editor rectangle.</returns>
        private Rect GetEditorRect()
        {
            float cornerSize = (float)8;
            double left = editor.Bounds.X - cornerSize / 2;
            double top = editor.Bounds.Y - cornerSize / 2;
            double width = editor.Bounds.Width + cornerSize;
            double height = editor.Bounds.Height + cornerSize;
            if (editor.Scale != 1)
            {
                double scaledWidth = width * editor.Scale;
                double scaledHeight = height * editor.Scale;
                left = (scaledWidth < width) ? left + (width - scaledWidth) / 2 : left - (scaledWidth - width) / 2;
                top = (scaledHeight < height) ? top + (height - scaledHeight) / 2 : top - (scaledHeight - height) / 2;
                width = scaledWidth;
                height = scaledHeight;
            }

            return new Rect(left, top, width, height);
        }

        /// <summary>
        /// Returns the rectangle for the relative bounds of the text settings.
        /// </summary>
        /// <returns>Returns the rectangle.</returns>
        private Rect GetRelativeRect()
        {
            var left = this.Width * this.textSettings.Bounds.X;
            var top = this.Height * this.textSettings.Bounds.Y;
            var width = this.Width * this.textSettings.Bounds.Width;
            var height = this.Height * this.textSettings.Bounds.Height;

            // To maintain the interation in similar manner uwp we need to reset this value
            this.textSettings.Bounds = Rect.Zero;
            return new Rect(left, top, width, height);
        }

        /// <summary>
        /// Sets the initial editor position.
        /// </summary>
        /// <param name="cache">Cache to set the position.</param>
        private void SetInitialEditorPosition(AnnotationCache cache)
        {
            if (cache != null)
            {
                this.annotationCache = cache;
                editor.Scale = cache.TextScale;
                editor.Rotation = cache.Rotation;
                if (cache.RelativeRect.HasValue)
                {
                    var left = cache.RelativeRect.Value.X * this.Width;
                    var top = cache.RelativeRect.Value.Y * this.Height;
                    this.AlignTextView(false, left, top);
                }

                _ = this.EnableDisableTextEditing(false, false).ConfigureAwait(true);   // This trigger will trigger the drawing internally
            }
            else
            {
                if (textSettings.Bounds != Rect.Zero)
                {
                    this.SetEditorSettingsBounds();
                }
            }
        }

        /// <summary>
        /// Sets the editor settings.
        /// </summary>
        private void SetEditorSettings()
        {
            editor.IsSpellCheckEnabled = false;
            editor.IsTextPredictionEnabled = false;
            editor.FontSize = ImageHelper.GetTextFontSize(this.textSettings.TextStyle.FontSize, false);
            editor.FontFamily = this.textSettings.TextStyle.FontFamily;
            editor.TextColor = this.textSettings.TextStyle.TextColor;
            editor.FontAttributes = this.textSettings.TextStyle.FontAttributes;
            editor.HorizontalTextAlignment = this.textSettings.TextAlignment;
            editor.VerticalTextAlignment = TextAlignment.Start;
            editor.AutoSize = EditorAutoSizeOption.TextChanges;
            editor.Placeholder = "Enter Text";
            editor.PlaceholderColor = editor.TextColor;

            if (this.textSettings.Background != Brush.Transparent)
            {
                Color backgroundColor = ImageHelper.GetColorWithAlpha(ImageHelper.BrushToColorConverter(this.textSettings.Background), this.textSettings.Opacity);
                this.SetEditorBackground(backgroundColor);
            }
            else
            {
                this.SetEditorBackground(Colors.Transparent);
            }

            if (!this.textSettings.IsEditable)
            {
                editor.IsReadOnly = true;
            }

            if (this.textSettings.RotationAngle != 0)
            {
                editor.Rotation = this.textSettings.RotationAngle;
            }

            editor.HorizontalOptions = LayoutOptions.Start;
            editor.VerticalOptions = LayoutOptions.Start;
        }

        /// <summary>
        /// Sets the transform indicator.
        /// </summary>
        /// <param name="rect">To set the edge indicator.</param>
        private void SetTransformEdge(Rect rect)
        {
            var left = rect.X;
            var top = rect.Y;
            var width = rect.Width;
            var height = rect.Height;
            var rotation = editor.Rotation;
            var centerX = left + width / 2;
            var centerY = top + height / 2;

            var radiansRotation = rotation * Math.PI / 180.0;
            var xx = centerX + width / 2 * Math.Cos(radiansRotation) - height / 2 * Math.Sin(radiansRotation);
            var yy = centerY + width / 2 * Math.Sin(radiansRotation) + height / 2 * Math.Cos(radiansRotation);
            this.transformEdge = new Rect(xx - 10, yy - 10, 20, 20);
            this.editorPosition = rect;
        }

        /// <summary>
        /// Sets the text editor setting bounds.
        /// </summary>
        private void SetEditorSettingsBounds()
        {
            AbsoluteLayout.SetLayoutFlags(this.editor, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(this.editor, this.textSettings.Bounds);
        }

        /// <summary>
        /// Returns the margin relative to the Annotation size.
        /// </summary>
        /// <returns>Returns the relative margin.</returns>
        private Rect GetRelativeMargin()
        {
            if (this.DesiredSize.Width <= 0d || this.DesiredSize.Height <= 0d)
            {
                return default;
            }

            return new Rect()
            {
                X = editor.Margin.Left / this.DesiredSize.Width,
                Y = editor.Margin.Top / this.DesiredSize.Height,
            };
        }

        /// <summary>
        /// Requests the editor focus.
        /// </summary>
        /// <param name="isFocus">A value indicating whether the focus is required or not.</param>
        private async void RequestEditorFocus(bool isFocus)
        {
            if (isFocus)
            {
                // Need to give some delay which will wait to activity get focus.
                // This delay required for few secs to get the keyboard visible.
                await Task.Delay(200);
                editor.Focus();
            }
            else
            {
                editor.Unfocus();
            }
        }

        /// <summary>
        /// Invalidates the view.
        /// </summary>
        private void InvalidateView()
        {
            this.InvalidateMeasure();
            this.InvalidateArrange();
            editor.InvalidateMeasure();
            editor.InvalidateArrange();
            this.MeasureContent(this.Width, this.Height);
            this.ArrangeContent(new Rect(0, 0, this.Width, this.Height));
            this.InvalidateDrawable();
        }

        /// <summary>
        /// Flips the touch point based on the current flip state of the view.
        /// </summary>
        /// <param name="point">The touch point.</param>
        /// <returns>Returns the flipped touch point.</returns>
        private Point FlipTouchPoint(Point point)
        {
            if (this.RotationX != 0)
            {
                point.Y = this.Height - point.Y;
            }

            if (this.RotationY != 0)
            {
                point.X = this.Width - point.X;
            }

            return point;
        }

        /// <summary>
        /// Sets the pressed details.
        /// </summary>
        /// <param name="point">Value to set the pressed point.</param>
        private void SetPressedDetails(Point point)
        {
            // Need  ISEditing while painting. Initially when Flip RTL the keyboard opens and closes.
            // That scenario handled in Unfocused event.
            this.isEditingEnabled = true;
            this.pressedPoint = point;
            this.currentRotation = editor.Rotation;
        }

        /// <summary>
        /// Resets the pressed details.
        /// </summary>
        private async void ResetPressedDetails()
        {
            this.isTransformPressed = false;
            this.pressedPoint = null;
            this.InvalidateDrawable();
            this.isManualFocus = false;
            this.isEditingEnabled = false;
            this.isDoubleTapped = false;
            await this.EnableDisableTextEditing(false, true);
        }

        #endregion

        #region Proxy class

        /// <summary>
        /// Class used to avoids memoty leak issues.
        /// </summary>
        private class SfTextViewProxy
        {
            /// <summary>
            /// Holds the instance of the TextView class.
            /// </summary>
            private readonly WeakReference<TextView> textView;

            /// <summary>
            /// Initializes a new instance of the <see cref="SfTextViewProxy"/> class.
            /// </summary>
            /// <param name="view">Holds the instance of the Textview class.</param>
            internal SfTextViewProxy(TextView view)
            {
                this.textView = new WeakReference<TextView>(view);
            }

            /// <summary>
            /// Responds when the property value is changed.
            /// </summary>
            /// <param name="sender">sender object (unused).</param>
            /// <param name="e">Provides data for changes in value.</param>
            internal void OnTextSettingsPropertyChanged(object? sender, PropertyChangedEventArgs e)
            {
                this.textView.TryGetTarget(out var view);
                view?.OnTextSettingsPropertyChanged(sender, e);
            }
        }

        #endregion
    }
}
