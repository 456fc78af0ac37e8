using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Graphics.Internals;
using Syncfusion.Maui.Themes;
using Syncfusion.Maui.Toolbar;
using Microsoft.Maui.Platform;

namespace Syncfusion.Maui.ImageEditor
{
    internal class IconToolBarItem : SfView
    {
        #region Default Color
        Color textIconRectColor = Colors.Transparent;

        #endregion

        #region Fields

        /// <summary>
        /// The icon's path representation to be rendered on the toolbar.
        /// </summary>
        private PathF? pathF;

        /// <summary>
        /// The shape text to render on the toolbar.
        /// </summary>
        private string? text;

        /// <summary>
        /// Indicates whether the toolbar item is selected.
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// Computed icon  color to be rendered on the toolbar.
        /// </summary>
        private Color iconColor;

        /// <summary>
        /// Computed text color to be rendered on the toolbar.
        /// </summary>
        private Color textColor;

        /// <summary>
        /// Indicates whether the toolbar item is hovered.
        /// </summary>
        private bool isHovered;


        /// <summary>
        /// Indicates whether the toolbar item has keyboard focus.
        /// </summary>
        private bool isKeyboardPressed;
        private SfEffectsView? effectsView;
        private bool isEffectApplied;
        private bool isRippleAnimationRunning;
        private string? name;
        private List<SemanticsNode>? semanticsNodes;
        private ImageEditorTextStyle? textStyle;

        /// <summary>
        /// Identifies the <see cref="IconHoverBackground"/> property.
        /// the IconHoverBackground value to indicate the icon's hover state of the toolbar item.
        /// </summary>
        internal static readonly BindableProperty IconHoverBackgroundProperty =
            BindableProperty.Create(nameof(IconHoverBackground), typeof(Color), typeof(IconToolBarItem), null, BindingMode.OneWay, propertyChanged: OnIconPropertyChanged, defaultValueCreator: (bindable) => Color.FromArgb("#1449454f"));

        /// <summary>
        /// Identifies the <see cref="IconSelectionBackground"/> property.
        /// the IconSelectionBackground value to indicate the icon's current selection state in the toolbar.
        /// </summary>
        internal static readonly BindableProperty IconSelectionBackgroundProperty =
            BindableProperty.Create(nameof(IconSelectionBackground), typeof(Color), typeof(IconToolBarItem), null, BindingMode.OneWay, propertyChanged: OnIconPropertyChanged, defaultValueCreator: (bindable) => Color.FromArgb("#e2dde5"));

        /// <summary>
        /// Identifies the IconTextSize bindable property.
        /// the IconTextSize value to indicate the Icon text size for toolbar icon.
        /// </summary>
        internal static readonly BindableProperty IconTextSizeProperty =
            BindableProperty.Create("IconTextSize", typeof(double), typeof(IconToolBarItem), null, BindingMode.OneWay, propertyChanged: OnIconPropertyChanged, defaultValueCreator: (bindable) => 12d);

        /// <summary>
        /// Identifies the Syncfusion.Maui.ImageEditor.IconToolBarItem.ColorPaletteSelectionColor
        /// bindable property.
        /// </summary>
        internal static readonly BindableProperty ColorPaletteSelectionColorProperty =
          BindableProperty.Create(nameof(ColorPaletteSelectionColor), typeof(Color), typeof(IconToolBarItem), null, BindingMode.OneWay, propertyChanged: OnIconPropertyChanged, defaultValueCreator: (bindable) => Color.FromArgb("#6750A4"));

        #endregion

        #region Constructor

        internal IconToolBarItem(PathF path, Color color, Color fontColor, string itemName, ImageEditorTextStyle style, string? itemText = null)
        {
            ThemeElement.InitializeThemeResources(this, "SfImageEditorTheme"); SetDynamicResources();
            pathF = path;
            textColor = fontColor;
            text = itemText;
            iconColor = color;
            isSelected = false;
            isHovered = false;
            name = itemName;
            AutomationId = name;
            textStyle = style;
            Scale = 0.85;
            DrawingOrder = DrawingOrder.AboveContent;
            effectsView = new SfEffectsView
            {
                ShouldIgnoreTouches = true
            };
            effectsView.AnimationCompleted += OnEffectsViewAnimationCompleted;
            effectsView.ClipToBounds = true;
            Add(effectsView);
            SemanticProperties.SetDescription(this, itemName);
            if (!string.IsNullOrEmpty(text))
            {
                var localizedText = SfImageEditorResources.GetLocalizedString(text);
                text = string.IsNullOrEmpty(localizedText) ? text : localizedText;
            }
        }
        #endregion

        #region Property
        /// <summary>
        /// Gets or sets the icon hover color for the toolbar item.
        /// </summary>
        /// <value>
        /// Tthe IconHoverBackground as <see cref="IconHoverBackground"/> bindable property.
        /// </value>
        internal Color IconHoverBackground => (Color)GetValue(IconHoverBackgroundProperty);

        /// <summary>
        /// Gets or sets the icon selection color for the toolbar item.
        /// </summary>
        /// <value>
        /// The IconSelectionBackground as <see cref="IconSelectionBackground"/> bindable property.
        /// </value>
        internal Color IconSelectionBackground => (Color)GetValue(IconSelectionBackgroundProperty);

        /// <summary>
        /// Gets the selection color of the color palette item.
        /// </summary>
        /// <value>
        /// The ColorPaletteSelectionColor as <see cref="ColorPaletteSelectionColor"/> bindable property.
        /// </value>
        internal Color ColorPaletteSelectionColor => (Color)GetValue(ColorPaletteSelectionColorProperty);

        /// <summary>
        /// Gets or sets a value indicating whether the selction background has been applied to the IconToolbar Item.
        /// </summary>
        internal bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (isSelected == value)
                {
                    return;
                }
                isSelected = value;
                InvalidateDrawable();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the icon is either color or stroke icon.
        /// </summary>
        internal bool IsColorIcon { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the icon is either shape or stroke icon.
        /// </summary>
        internal bool IsShapeStroke { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the icon is either separator icon.
        /// </summary>
        internal bool IsSeparator { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether the text color for the IconToolBarItem.
        /// </summary>
        /// <value>
        /// The text color as <see cref="Color"/> bindable property.
        /// </value>
        internal Color TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                if (textColor == value)
                {
                    return;
                }
                textColor = value;
                InvalidateDrawable();
            }
        }

        internal ImageEditorTextStyle? TextStyle
        {
            get
            {
                return textStyle;
            }
            set
            {
                if (textStyle == value)
                {
                    return;
                }
                textStyle = value!;
                InvalidateDrawable();
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the icon color for the IconToolBarItem.
        /// </summary>
        /// <value>
        /// The icon color as <see cref="Color"/> bindable property.
        /// </value>
        internal Color IconColor
        {
            get
            {
                return iconColor;
            }
            set
            {
                if (iconColor == value)
                {
                    return;
                }
                iconColor = value;
                InvalidateDrawable();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the icon is in hovering state.
        /// </summary>
        internal bool IsHovered
        {
            get
            {
                return isHovered;
            }
            set
            {
                if (isHovered == value)
                {
                    return;
                }
                isHovered = value;
                InvalidateDrawable();
            }
        }

        internal bool IsKeyboardPressed
        {
            get
            {
                return isKeyboardPressed;
            }
            set
            {
                if (isKeyboardPressed != value)
                {
                    isKeyboardPressed = value;
                    InvalidateDrawable();
                }
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Handles effects based on different touch actions and coordinates.
        /// </summary>
        /// <param name="e">
        /// Arguments containing touch action information.</param>
        internal IconToolBarItem? ApplyEffect(ToolbarItemTouchInteractionEventArgs e)
        {
            // A release (None) only clears an active effect; Hover keeps any running ripple, and
            // any other action also clears it. The return value is this item while an effect is
            // active, otherwise null.
            if (isEffectApplied && e.PointerActions == ToolbarItemPointerActions.None)
            {
                RemoveEffect();
            }
            else if (e.PointerActions == ToolbarItemPointerActions.Pressed)
            {
                isEffectApplied = true;
                isRippleAnimationRunning = true;
                // The ripple is started at the pointer position; isRippleAnimationRunning stays
                // true until AnimationCompleted fires, which keeps the state backgrounds from
                // drawing under the ripple.
                effectsView!.ApplyEffects(SfEffects.Ripple, RippleStartPosition.PointerPosition, null);
                // Returned so the caller can keep hold of the pressed item and remove its effect
                // later.
                return this;
            }
            else if (e.PointerActions != ToolbarItemPointerActions.Hover)
            {
                RemoveEffect();
            }

            return isEffectApplied ? this : null;
        }

        internal void RemoveEffect()
        {
            // Calling this when no effect is applied does nothing, so it can be called repeatedly
            // without resetting the effects view or redrawing.
            if (!isEffectApplied)
            {
                return;
            }

            isEffectApplied = false;
            effectsView!.Reset();
            // The redraw lets the selection, hover and focus backgrounds return once the effect is
            // gone.
            InvalidateDrawable();
        }
        internal void SetSelectedColor(Color color)
        {
            // Equal colors skip the redraw. This color is only drawn for the items named
            // "TextColor" and "TextBackground".
            if (textIconRectColor == color)
            {
                return;
            }
            textIconRectColor = color;
            InvalidateDrawable();
        }
        #endregion

        /// <summary>
        /// Handles the Measure event of an element.
        /// </summary>
        /// <param name="width">The width of the element.</param>
        /// <param name="height">The height of the element.</param>
        /// <returns>The size of the element.</returns>
        protected override Size MeasureContent(double width, double height)
        {
            // The circular clip is made once, only for items without a caption and only when a
            // positive width is known. Its center and radius both come from the width, so a
            // 48-wide item gets a circle of radius 24 centered at (24, 24); later size changes do
            // not rebuild it.
            if (effectsView!.Clip == null && string.IsNullOrEmpty(text) && width > 0 && height > 0)
            {
                var radius = width / 2;
                effectsView.Clip = new EllipseGeometry() { Center = new Microsoft.Maui.Graphics.Point(radius, radius), RadiusX = radius, RadiusY = radius };
            }
            return base.MeasureContent(width, height);
        }

        #region Draw

        /// <summary>
        /// Draws shapes and text when the items are invalidated.
        /// </summary>
        /// <param name="canvas">
        /// The surface to render the shapes and text in the toolbar item.
        /// </param>
        /// <param name="rect">
        /// Parent bounds to compute the shape or text bounds.
        /// </param>
        protected override void OnDraw(ICanvas canvas, RectF rect)
        {
            // An empty or negative area has nothing to draw, and the circle radii below would fall
            // back to their minimum of 1.
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }

            // While a press effect is active or its ripple is still animating, the state
            // backgrounds are left out so they do not paint over the ripple.
            if (!isEffectApplied && !isRippleAnimationRunning)
            {

                var isTextAvailable = !string.IsNullOrEmpty(text);
                // Color swatches show selection with a ring drawn in DrawIcon, not with the
                // background.
                if (IsSelected && !IsColorIcon)
                {
                    ToolbarHelper.DrawSelection(canvas, rect, isTextAvailable, this.IconSelectionBackground);
                }

                if (IsHovered)
                {
                    ToolbarHelper.DrawHover(canvas, rect, isTextAvailable, this.IconHoverBackground);
                }

                // Keyboard focus is drawn after selection and hover so it sits on top of them.
                if (IsKeyboardPressed)
                {
                    ToolbarHelper.DrawKeyboardFocus(canvas, rect, isTextAvailable, this.IconHoverBackground, this.ColorPaletteSelectionColor);
                }
            }

            // Nothing is drawn without a text style, because the caption height comes from its
            // font size.
            if (this.TextStyle != null)
            {
                // A zero height makes DrawIcon center the icon on its own, with no space kept for
                // a caption.
                var textHeight = string.IsNullOrEmpty(this.text) ? 0 : (float)ImageHelper.GetTextFontSize(TextStyle!.FontSize, true);
                DrawIcon(canvas, rect, textHeight, out var top);
                if (!string.IsNullOrEmpty(text))
                {
                    DrawText(canvas, rect, textHeight, top);
                }
            }
        }

        protected override List<SemanticsNode> GetSemanticsNodesCore(double width, double height)
        {
            // The node list is built once and reused on later calls, even if the size changes. A
            // separator returns the cached list, which can be null because nothing is built for
            // it.
            if ((semanticsNodes?.Count > 0) || IsSeparator)
            {
                return semanticsNodes!;
            }

            semanticsNodes = new List<SemanticsNode>(1);
            var localizedText = ToolbarHelper.GetLocalizedText(name!);
            var button = new SemanticsNode()
            {
                Bounds = new Microsoft.Maui.Graphics.Rect(0, 0, width, height),
                Text = localizedText + " " + ToolbarHelper.GetLocalizedText("Button") + " " + ToolbarHelper.GetLocalizedText("Double tab to activate")
            };

            semanticsNodes.Add(button);

            return semanticsNodes;
        }


        #endregion

        #region Handler

        protected override void OnHandlerChanged()
        {
            base.OnHandlerChanged();
            // A null handler means the item was removed from its platform view, so the listeners
            // and child handlers are released here.
            if (this.Handler == null)
            {
                this.Dispose();
            }
        }

        #endregion

        #region Event handler

        private static void OnIconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is IconToolBarItem toolbarItem)
            {
                toolbarItem.InvalidateDrawable();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Draws the Icons.
        /// </summary>
        /// <param name="canvas">The surface to render the shapes and text in the toolbar item.</param>
        /// <param name="rect">Parent bounds to compute the shape or text bounds.</param>
        /// <param name="textHeight">The text height.</param>
        /// <param name="top">The top position for icon.</param>
        private void DrawIcon(ICanvas canvas, RectF rect, float textHeight, out float top)
        {
            // Only the text color and text background items draw a color bar under the icon, and
            // it is drawn before the canvas state is saved so it sits beneath the icon.
            if ((this.name == "TextColor" || this.name == "TextBackground") && this.textIconRectColor != null)
            {
                DrawColorRect(canvas, rect);
            }
            canvas.SaveState();

            // top stays 0 when there is no path, so DrawText then places the caption from the top
            // of the item.
            top = 0;
            canvas.FillColor = this.IconColor;
            if (this.IsSeparator)
            {
                canvas.StrokeColor = this.IconColor;
                canvas.StrokeSize = 1;
                // The line is drawn at rect.Width / 2 rather than rect.Center.X, so it is centered
                // only when rect starts at x = 0.
                canvas.DrawLine(rect.Width / 2, rect.Y, rect.Width / 2, rect.Bottom);
            }
            else if (this.pathF != null)
            {
                // A 4-unit gap is added between the icon and the caption. For a 12-unit caption,
                // 16 units are reserved under the icon.
                textHeight = textHeight > 0 ? textHeight + 4 : 0;

                // The path is moved so that its bounds center meets the rect center. Example: with
                // a 40x40 rect at the origin, a 24-high path and a 16-unit caption, top = 20 - (24
                // + 16) / 2 = 0. Both offsets are clamped at 0, so the icon is never pushed above
                // or left of the item.
                var left = Math.Max(0, rect.Left + rect.Center.X - this.pathF.Bounds.Center.X);
                top = Math.Max(0, rect.Top + rect.Center.Y - ((this.pathF.Bounds.Height + textHeight) / 2));
                canvas.Translate(left, top);

                if (this.IsShapeStroke)
                {
                    canvas.StrokeSize = 4;
                    canvas.StrokeColor = this.IconColor;
                    canvas.DrawPath(this.pathF);
                }
                else
                {
                    canvas.FillPath(this.pathF);
                }
            }
            else
            {
                // A transparent swatch stands for "no color", so it is drawn as a checkerboard
                // instead of an empty circle.
                if (this.IconColor == Colors.Transparent)
                {
                    DrawOpacityIcon(canvas, rect);
                }
                else
                {
                    if (this.IsSelected)
                    {
                        // When selected, a 5-wide ring is drawn 8 units inside the edge and the
                        // filled circle shrinks to 15 units inside. Example: in a 40-wide rect the
                        // ring radius is 12 and the fill radius is 5. Math.Max keeps each radius
                        // at least 1 in small rects.
                        canvas.StrokeSize = 5;
                        canvas.StrokeColor = this.ColorPaletteSelectionColor;
                        canvas.DrawCircle(rect.Center, Math.Max(1, (rect.Width / 2) - 8));
                        canvas.FillCircle(rect.Center, Math.Max(1, (rect.Width / 2) - 15));
                    }
                    else
                    {
                        canvas.FillCircle(rect.Center, Math.Max(1, (rect.Width / 2) - 10));
                    }
                }
            }
            canvas.RestoreState();
        }

        private void DrawColorRect(ICanvas canvas, RectF rect)
        {
            canvas.SaveState();

            float rectWidth = 20;
            float rectHeight = 4;
            // A 20x4 bar is centered horizontally and placed 15 units below the vertical center,
            // which puts it under the icon.
            float x = (rect.Left + rect.Right - rectWidth) / 2f;
            float y = ((rect.Top + rect.Bottom - rectHeight) / 2f) + 15;

            // Any fully transparent color, not only Colors.Transparent, is shown as a
            // checkerboard.
            if (this.textIconRectColor == Colors.Transparent || (this.textIconRectColor != null && this.textIconRectColor.Alpha == 0))
            {
                double size = 2.5;
                rectHeight = 5;

                // With 2.5-unit cells the bar holds 8 columns and 2 rows. Only cells where row
                // plus column is even are filled, which gives the alternating pattern.
                int step_h = (int)(rectWidth / size);
                int step_v = (int)(rectHeight / size);

                // All cells are gathered into one path so a single FillPath call draws them.
                var innerColor = new PathF();
                canvas.StrokeColor = ToolbarHelper.GetOpacityIconColor();
                for (int i = 0; i < step_v; i++)
                {
                    for (int j = 0; j < step_h; j++)
                    {
                        if ((i + j) % 2 == 0)
                        {
                            canvas.FillColor = ToolbarHelper.GetOpacityIconColor();
                            var rectX = (float)(x + j * size);
                            var rectY = (float)(y + i * size);
                            var r1 = new Microsoft.Maui.Graphics.Rect(rectX, rectY, size, size);
                            innerColor.AppendRectangle(r1);
                        }
                    }
                }

                canvas.FillPath(innerColor);
            }
            else
            {
                canvas.FillColor = this.textIconRectColor;
                canvas.FillRectangle(x, y, rectWidth, rectHeight);
            }

            canvas.RestoreState();
        }

        private void DrawOpacityIcon(ICanvas canvas, RectF rect)
        {
            float radius;
            int step = 6;
            // In the selected state a smaller radius is used together with 4-unit cells, so the
            // checkerboard still shows several cells inside the ring.
            if (this.IsSelected)
            {
                canvas.StrokeSize = 5;
                canvas.StrokeColor = this.ColorPaletteSelectionColor;
                canvas.DrawCircle(rect.Center, Math.Max(1, (rect.Width / 2) - 8));
                radius = Math.Max(1, (rect.Width / 2) - 15);
                step = 4;
            }
            else
            {
                radius = Math.Max(1, (rect.Width / 2) - 10);
            }

            var x = (float)rect.Center.X;
            // The cell count covers the circle's diameter. Example: radius 10 with step 6 gives
            // (int)(20 / 6) = 3 rows and columns; any remainder at the edge is left unfilled.
            var columnCount = (int)(radius * 2 / step);
            var rowCount = (int)(radius * 2 / step);
            var cellWidth = step;
            var cellHeight = step;

            var path = new PathF();
            // The center uses x for both coordinates, so the circle lines up with rect.Center only
            // when the rect is square and starts at the origin.
            path.AppendCircle(x, x, radius);
            // The clip trims the square grid of cells to the circle. It stays in effect until the
            // caller's RestoreState in DrawIcon.
            canvas.ClipPath(path, WindingMode.NonZero);

            var innerColor = new PathF();
            canvas.FillColor = ToolbarHelper.GetOpacityIconColor();

            for (var y = 0; y < rowCount; y++)
            {
                for (var i = 0; i < columnCount; i++)
                {
                    if ((y + i) % 2 == 0)
                    {
                        var rectX = x - radius + i * cellWidth;
                        var rectY = x - radius + y * cellHeight;

                        var r1 = new Microsoft.Maui.Graphics.Rect(rectX, rectY, cellWidth, cellHeight);
                        innerColor.AppendRectangle(r1);
                    }
                }
            }

            canvas.FillPath(innerColor);
        }

        /// <summary>
        /// Draws the text.
        /// </summary>
        /// <param name="canvas">The surface to render the text in the toolbar item.</param>
        /// <param name="rect">The parent bounds to compute the text bounds.</param>
        /// <param name="textHeight">The text height.</param>
        /// <param name="top">The top.</param>
        private void DrawText(ICanvas canvas, RectF rect, float textHeight, float top)
        {
            if (this.text == null || this.TextStyle == null)
            {
                return;
            }

            canvas.SaveState();
            canvas.FontColor = this.TextColor;
            canvas.FontSize = textHeight;

            var pathHeight = this.pathF?.Bounds.Height ?? 0;
            // Without a path, top is treated as 0, so the caption uses the whole item height.
            top = pathHeight > 0 ? top : 0;
            // The caption box starts just below the icon and fills the rest of the height, and the
            // caption is centered inside it.
            var textBounds = new RectF(0, top + pathHeight, rect.Width, rect.Height - (top + pathHeight));
            var textStyle = ImageHelper.GetTextStyle(this.TextStyle, textHeight);
            canvas.DrawText(this.text, textBounds, HorizontalAlignment.Center, VerticalAlignment.Center, textStyle);
            canvas.RestoreState();
        }

        #endregion

        #region Private Methods
        private void OnEffectsViewAnimationCompleted(object? sender, EventArgs e)
        {
            isRippleAnimationRunning = false;
            // Only the selected or hovered states have a background that was held back during the
            // ripple, so only those need a redraw once it ends.
            if (IsSelected || IsHovered)
            {
                InvalidateDrawable();
            }
        }

        private void SetDynamicResources()
        {
            // These theme resource keys replace the defaults from the property definitions
            // whenever the theme supplies them.
            this.SetDynamicResource(IconHoverBackgroundProperty, "SfImageEditorHoverToolbarIconBackground");
            this.SetDynamicResource(IconSelectionBackgroundProperty, "SfImageEditorPressedToolbarIconBackground");
            this.SetDynamicResource(IconTextSizeProperty, "SfImageEditorNormalToolbarTextFontSize");
            this.SetDynamicResource(ColorPaletteSelectionColorProperty, "SfImageEditorFocusedColorPaletteColor");
        }

        private void Dispose()
        {
            if (effectsView != null)
            {
                effectsView.AnimationCompleted -= OnEffectsViewAnimationCompleted;
                // The effects view is passed as its own listener, so this removes the gesture and
                // touch listeners it registered on itself.
                effectsView.RemoveGestureListener(effectsView);
                effectsView.RemoveTouchListener(effectsView);
                // Disconnect handlers only for those children whose handler is assigned.
                foreach (var child in this.Children)
                {
                    if (child.Handler != null && child.Handler.PlatformView != null)
                    {
                        child.Handler.DisconnectHandler();
                    }
                }
            }

            if (pathF != null)
            {
                pathF = null;
            }

            if (semanticsNodes != null)
            {
                semanticsNodes.Clear();
            }

            if (this.TextStyle != null)
            {
                // The setter treats a null style as a change and redraws, and OnDraw then draws
                // nothing.
                this.TextStyle = null!;
            }
        }
        #endregion
    }
}
