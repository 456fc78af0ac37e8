using AndroidX.AppCompat.Widget;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.ImageEditor
{
    internal partial class TextView
    {
        /// <summary>
        /// Aligns the text view.
        /// </summary>
        /// <param name="isDefaultAlign">A value indicating whether the default alignment is used or not.</param>
        /// <param name="left">The left position for the text view.</param>
        /// <param name="top">The top position for the text view.</param>
        private void AlignTextView(bool isDefaultAlign = false, double left = 0, double top = 0)
        {
            double rightMargin = 0;
            double bottomMargin = 0;
            Size desireSize;
            if (isDefaultAlign)
            {
                // Textbox is not initially placed at the center.
                // Need to get the desired size of text placed, removing that size from control we can get the remaining size for view.
                // Getting half size from it, it will make the text to placed at the center.            
                desireSize = editor.ComputeDesiredSize(double.PositiveInfinity, double.PositiveInfinity);
                left = (Width / 2) - (desireSize.Width / 2);
                top = (Height / 2) - (desireSize.Height / 2);

                // Relative bounds set by the app take priority over centering, and a cache from a
                // resized view then overrides both.
                if (textSettings.Bounds != Rect.Zero)
                {
                    left = Width * textSettings.Bounds.X;
                    top = Height * textSettings.Bounds.Y;
                }

                this.UpdateEditorTransformFromCache(ref left, ref top, desireSize);
            }
            else
            {
                this.CalculateLeftTopMargins(ref left, ref top);
                // The editorSize recorded during focus or a size change is preferred, because
                // measuring again while typing can return a different size.
                desireSize = (editorSize.Width > 0d && editorSize.Height > 0d) ? editorSize : editor.ComputeDesiredSize(double.PositiveInfinity, double.PositiveInfinity);
            }

            this.CalculateRightBottomMargins(desireSize, ref rightMargin, ref bottomMargin);
            editor.Margin = new Thickness(left, top, rightMargin, bottomMargin);
        }

        /// <summary>
        /// Calculates the right and bottom margins.
        /// </summary>
        /// <param name="desireSize">A <see cref="Size"/> structure which indicates desired measurement for the text view.</param>
        /// <param name="rightMargin">A double value which indicates the right margin for text view.</param>
        /// <param name="bottomMargin">A double value which indicates the bottom margin for text view.</param>
        private void CalculateRightBottomMargins(Size desireSize, ref double rightMargin, ref double bottomMargin)
        {
            // With a scale above 1 neither branch assigns, so the margins keep the values passed
            // in by the caller.
            if (editor.Scale == 1)
            {
                rightMargin = 0;
                bottomMargin = 0;
            }

            // Before the first layout the editor width is zero or less, so the measured desired
            // size is used instead.
            var editorWidth = editor.Width > 0 ? editor.Width : desireSize.Width;
            var editorHeight = editor.Height > 0 ? editor.Height : desireSize.Height;
            if (editor.Scale < 1)
            {
                var transferWidth = (1 - editor.Scale);
                // Negative right and bottom margins let the layout keep the unscaled editor size
                // while only the scaled part is visible; for a scale of 0.8 on a 100 wide editor
                // the right margin is -10.
                rightMargin = -((editorWidth * transferWidth) / 2);
                bottomMargin = -((editorHeight * transferWidth) / 2);
            }
        }

        /// <summary>
        /// Calculates the left and top margins.
        /// </summary>
        /// <param name="left">A double value which indicates the left margin for text view.</param>
        /// <param name="top">A double value which indicates the top margin for text view.</param>
        private void CalculateLeftTopMargins(ref double left, ref double top)
        {
            // A scale below 1 shrinks the editor around its center, so the visible left edge sits
            // inside the margin; this clamps the margin so the scaled editor cannot be dragged
            // past the view's left or top edge.
            var hiddenLeft = (1 - editor.Scale) * -(editor.Width / 2);
            var hiddenTop = (1 - editor.Scale) * -(editor.Height / 2);
            left = left < hiddenLeft ? hiddenLeft : left;
            top = top < hiddenTop ? hiddenTop : top;
        }

        /// <summary>
        /// Updates the editor scale and position from the cached view size.
        /// </summary>
        /// <param name="left">The left position for the text view.</param>
        /// <param name="top">The top position for the text view.</param>
        /// <param name="desireSize">The desired size of the text view.</param>
        private void UpdateEditorTransformFromCache(ref double left, ref double top, Size desireSize)
        {
            if (this.annotationCache == null || this.annotationCache.NewViewSize == default(Size))
            {
                return;
            }

            var oldViewSize = this.annotationCache.OldViewSize;
            var newViewSize = this.annotationCache.NewViewSize;
            var cachedScale = this.annotationCache.TextScale;
            // An OldViewSize of zero width or height makes these ratios infinite or NaN, so the
            // cache must have been taken from a measured view.
            var widthRatio = newViewSize.Width / oldViewSize.Width;
            var heightRatio = newViewSize.Height / oldViewSize.Height;
            // Averages the width and height ratios, so a 100x100 view resized to 120x100 changes a
            // cached scale of 1 by 0.1, giving a new scale of 1.1; rounding to four places keeps
            // float noise out of later scale comparisons.
            var scaleUpdate = Math.Round((((cachedScale * widthRatio) + (cachedScale * heightRatio)) / 2) - cachedScale, 4);
            var newScale = cachedScale + scaleUpdate;
            this.editor.Scale = newScale;
            left = this.annotationCache.AnnotationMargin.Left;
            top = this.annotationCache.AnnotationMargin.Top;

            // Remove the hidden part of the cached scale before converting to the current dimension.
            if (cachedScale != 1)
            {
                // The cached margin includes the part hidden by the old scale; add it back so the
                // margin matches an unscaled editor before rescaling, e.g. a scale of 0.8 on a 100
                // wide editor adds 10 to the left.
                var scaleDifference = 1 - cachedScale;
                left += desireSize.Width * scaleDifference / 2;
                top += desireSize.Height * scaleDifference / 2;
            }

            // Converts the margin proportionally to the new view size, so 50 in a 200 wide old
            // view becomes 75 in a 300 wide view.
            left = (left / oldViewSize.Width) * this.Width;
            top = (top / oldViewSize.Height) * this.Height;
            if (newScale != 1)
            {
                // Subtracts the part hidden by the new scale again; a scale above 1 grows the
                // editor equally on both sides of its center.
                var currentNewScale = newScale - 1;
                left += desireSize.Width * currentNewScale / 2;
                top += desireSize.Height * currentNewScale / 2;
            }
        }

        /// <summary>
        /// Enables or disables the editing mode of text view.
        /// </summary>
        /// <param name="isEnableEditing">A value indicating whether the editing mode has to be enabled or not.</param>
        /// <param name="isFromCache">A value indicating whether the action is from cache.</param>
        private void EnableEditing(bool isEnableEditing, bool isFromCache)
        {
            this.isEditingEnabled = isEnableEditing;
            if (isEnableEditing)
            {
                // When isFromCache is true the cache action is Add, so disabling editing always
                // pushes an undo entry for a newly added text.
                this.annotationCache = this.GetAnnotationCacheDetails(isFromCache);
                this.annotationCache.OldZIndex = this.annotationLayoutInfo.GetCurrentZIndex(this);
                this.toolbarActions.UpdateShapeSettings(this, this.textSettings);
                this.editor.CursorPosition = this.editor.Text.Length;
                if (isFromCache)
                {
                    // Focus is requested only when the text is editable, so read-only text never
                    // opens the keyboard.
                    this.RequestEditorFocus(textSettings.IsEditable); 
                }
            }
            else
            {
                if (this.annotationCache != null)
                {
                    // While undo the text annotation the show keyboard is true. By setting false while disposing the control.
                    if (this.annotationCache.CacheAction == AnnotationCacheAction.Add || this.IsAnnotationCachePropertyChanged())
                    {
                        EditorAction editorAction = new EditorAction();
                        editorAction.Action = ToolbarAction.Text;
                        // A missing relative rect is filled in before the push so undo has a
                        // position to restore to.
                        if (this.annotationCache.RelativeRect == null)
                        {
                            this.annotationCache.RelativeRect = GetRelativeMargin();
                        }

                        editorAction.AnnotationCache = this.annotationCache;
                        editorAction.AnnotationCache.CurrentZIndex = this.annotationLayoutInfo.GetCurrentZIndex(this);
                        // Clearing the cache afterwards makes the next editing session start from
                        // a fresh snapshot.
                        this.toolbarActions.PushUndoStack(editorAction, false);
                    }

                    this.annotationCache = null;
                }

                this.RequestEditorFocus(false);
                this.toolbarActions.UpdateShapeSettings(null, null);
                ResetPressedDetails();
            }
        }

        /// <summary>
        /// Called when the text view size changes.
        /// </summary>
        /// <param name="sender">The object which invoked the event.</param>
        /// <param name="e">The events data.</param>
        private void OnTextViewSizeChanged(object? sender, EventArgs e)
        {
            // The following changes are for maintaining same scale and updating alignment of the textbox when Image property is updated after loaded.
            // If both the image dimensions are updated at a time it leads to unexpected size.
            // If both the image width and height are same then while updating it there is no issue.
            // while updating one at a time width/height, from control need to update inner textbox size and scale.
            if (this.editor.Width <= 0 || this.editor.Height <= 0)
            {
                this.AlignTextView(true);
            }
            else if (Clip is RectangleGeometry clipGeometry && this.editor.Width > 0 && this.editor.Height > 0)
            {
                var rect = clipGeometry.Rect;
                // The clip still holds the previous view size, so its ratio to the current size
                // tells how far the view was resized; the clip is reset below for the next change.
                var newXScale = this.Width / rect.Width;
                var newYScale = this.Height / rect.Height;
                var criticalWidth = this.editor.Scale * newXScale;
                var criticalHeight = this.editor.Scale * newYScale;
                // Same averaging as in the cache path, e.g. a view growing from 100 to 110 in one
                // dimension only adds 0.05 to a scale of 1.
                var scaleUpdate = Math.Round(((criticalWidth - this.editor.Scale) + (criticalHeight - this.editor.Scale)) / 2, 4);
                var actualScale = this.editor.Scale;
                this.editor.Scale += scaleUpdate;
                var actualLeft = this.editor.Margin.Left;
                var actualTop = this.editor.Margin.Top;

                // Updating neccessary changes for textbox placed at the center or with transformation.
                // Increase scale 0.2 means width will change from 100 to 120 which is taken as hidden to left (10)
                // width and right. Need to update that hidden part else the left will change and add onto the default margin
                // this temp cannot be used with the default margin as we do not know the default margin at the time
                if (actualScale != 1)
                {
                    var scaleDifference = 1 - actualScale;
                    actualLeft += this.editor.Width * scaleDifference / 2;
                    actualTop += this.editor.Height * scaleDifference / 2;
                }

                // Need to convert the textview margins according to the current dimension.
                // for 100 dimension with 20 hidden gets updated 110 with 22 hidden.
                // Multiply with current/old size change it to 110 dimension with 22 hidden.
                actualLeft = (actualLeft / rect.Width) * this.Width;
                actualTop = (actualTop / rect.Height) * this.Height;
                if (this.editor.Scale != 1)
                {
                    // Calculate hidden margins
                    var currentNewScale = this.editor.Scale - 1;
                    actualLeft += this.editor.Width * currentNewScale / 2;
                    actualTop += this.editor.Height * currentNewScale / 2;
                }

                this.AlignTextView(false, actualLeft, actualTop);
                this.editorSize = new Size(this.editor.Width, this.editor.Height);
            }

            // Must run after the adjustment above, because the adjustment reads the previous size
            // from this clip.
            Clip = new RectangleGeometry { Rect = new Rect(0, 0, this.Width, this.Height) };
        }

        /// <summary>
        /// Called when the text view is loaded.
        /// </summary>
        /// <param name="sender">The object which invoked the event.</param>
        /// <param name="e">The events data.</param>
        private void OnTextViewLoaded(object? sender, EventArgs e)
        {
            // The editor focusing via code-behind is moved to loaded.
            // This supports when the textview built with other control, loads.
            this.editor.Focus();
        }

        /// <summary>
        /// Called when the editor handler changes.
        /// </summary>
        /// <param name="sender">The object which invoked the event.</param>
        /// <param name="e">The events data.</param>
        private void OnEditorHandlerChanged(object? sender, EventArgs e)
        {
            if (this.editor.Handler is not null
                && this.editor.Handler.PlatformView is AppCompatEditText customEditor)
            {
                // If the color is not transparent, background will be set.
                // Since we need to support shadow when background color is applied,
                // we need to apply padding to shadow
                customEditor.SetBackgroundColor(Android.Graphics.Color.Transparent);
                // The padding leaves room for the shadow drawn with a background color.
                customEditor.SetPadding(5, 5, 5, 5);

                // Since rotating the textview mean, back while painting will not work.
                // At that time the keyboard will hide. so to make the curosr visibility in that case ShowSoftInputOnFocus to true
                customEditor.ShowSoftInputOnFocus = true; 
                // Any non-transparent editor background is replaced with the settings background
                // and opacity through the native helper.
                if (this.editor.BackgroundColor != Microsoft.Maui.Graphics.Colors.Transparent)
                {
                    var backgroundColor = ImageHelper.BrushToColorConverter(this.textSettings.Background);
                    NativeHelper.SetEditorBackground(backgroundColor, customEditor, this.textSettings.Opacity);
                }
            }
        }

        /// <summary>
        /// Called when the editor text changes.
        /// </summary>
        /// <param name="sender">The object which invoked the event.</param>
        /// <param name="e">The events data.</param>
        private void OnEditorTextChanged(object? sender, TextChangedEventArgs e)
        {
            var desiredWidth = this.editor.Width;
            if (string.IsNullOrEmpty(this.editor.Text))
            {
                this.InvalidateView();
            }
            else
            {
                // AutoSize grows the editor from its top left, so half of the size change is taken
                // off the margin to keep the text centered where it was.
                var currentLeft = editor.Margin.Left - ((desiredWidth - this.editorSize.Width) / 2);
                var currentTop = editor.Margin.Top - ((this.editor.Height - this.editorSize.Height) / 2);
                // Stores the new size so the next text change measures its growth from this size.
                this.editorSize = new Size(desiredWidth, this.editor.Height);
                AlignTextView(false, currentLeft, currentTop);
                this.InvalidateView();
            }
        }

        /// <summary>
        /// Called when the text view is focused.
        /// </summary>
        /// <param name="sender">The object which invoked the event.</param>
        /// <param name="e">The event data.</param>
        private void OnEditorFocused(object? sender, FocusEventArgs e)
        {
            // Focus that reaches the editor while editing is off or the view is input transparent
            // is dropped straight away.
            if (!this.isEditingEnabled)
            {
                // Avoided the textview focus when edit property is false.
                this.RequestEditorFocus(false);
            }
            else if (this.InputTransparent)
            {
                // While painting or cropping and erasing the keyboard will be visible for some time.
                // At this same time if we touch the textview(which is not transperant while painting) it will get focus.
                // To avoid the unwanted focus, we have to make the focus to false regarding the InputTransparent property.
                this.RequestEditorFocus(false);
            }
            else
            {
                this.editorSize = new Size(this.editor.Width, this.editor.Height);
                this.currentRotation = this.editor.Rotation;
                // The editor is shown unrotated while typing; the rotation is kept in
                // currentRotation and restored on unfocus.
                this.editor.Rotation = 0;
                this.InvalidateDrawable();

                // show the System soft keyboard visible.
                this.SetAndroidKeyboardVisibility(true);
            }
        }

        /// <summary>
        /// Called when the text view is unfocused.
        /// </summary>
        /// <param name="sender">The object which invoked the event.</param>
        /// <param name="e">The event data.</param>
        private void OnEditorUnfocused(object? sender, FocusEventArgs e)
        {
            // A focus change made through RequestEditorFocus only clears the flag and leaves the
            // editing state and rotation as they are.
            if (this.isManualFocus)
            {
                // Customer executing the unfocus based on application requirement.
                this.isManualFocus = false; 
            }
            else
            {
                // Restores the rotation only if it is still zero, so a rotation set while focused
                // is not overwritten.
                if (this.editor.Rotation == 0 && this.currentRotation != 0)
                {
                    // while touching the textView.
                    editor.Rotation = this.currentRotation;
                }

                this.currentRotation = 0;
                this.editorSize = default;

                // Hides the System soft keyboard while lost the focus.
                this.SetAndroidKeyboardVisibility(false);
                // The returned task is not awaited, so with no delay requested the editor becomes
                // input transparent before this handler returns.
                this.EnableDisableTextEditing(false, false).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Set the next keyboard visibility using the Android view.
        /// </summary>
        /// <param name="isVisible">If <c>true</c>, show the system soft keyboard.
        /// If <c>false</c>, hides the system soft keyboard.</param>
        private void SetAndroidKeyboardVisibility(bool isVisible)
        {
            if (this.editor.Handler?.PlatformView is AppCompatEditText editText)
            {
                if (isVisible)
                {
                    AndroidKeyboardExtensions.ShowKeyboard(editText);
                }
                else
                {
                    AndroidKeyboardExtensions.HideKeyboard(editText);
                }
            }
        }

        /// <summary>
        /// Sets the editor background.
        /// </summary>
        /// <param name="color">The color.</param>
        private void SetEditorBackground(Color color)
        {
            this.editor.BackgroundColor = color;
        }
    }
}
