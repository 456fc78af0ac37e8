using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Graphics.Internals;
using Syncfusion.Maui.Sliders;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Represents the class that contains the information about the SliderToolBarItem.
    /// </summary>
    internal class SliderToolBarItem : SfContentView
    {
        #region Fields

        /// <summary>
        /// Holds the text displayed with the slider.
        /// </summary>
        private string? text;

        /// <summary>
        /// Indicates whether the current slider is horizontal or not.
        /// </summary>
        private bool isHorizontal;

        /// <summary>
        /// Holds the text color.
        /// </summary>
        private Color textColor;

        /// <summary>
        /// Indicates whether the Layout direction of SfImageEditor is RTL.
        /// </summary>
        private bool isRTL;

        /// <summary>
        /// Represent the semantics node for Zoom slider.
        /// </summary>
        private List<SemanticsNode>? semanticsNodes;

        #endregion

        #region Bindable Properties

        /// <summary>
        /// Identifies the <see cref="ActiveTrackFillColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty ActiveTrackFillColorProperty =
            BindableProperty.Create(
                nameof(ActiveTrackFillColor),
                typeof(Color),
                typeof(SliderToolBarItem),
                defaultValueCreator: (bindable) => ToolbarHelper.GetSliderColor(),
                propertyChanged: OnActiveTrackFillColorChanged);

        internal static readonly BindableProperty ThumbOverlayColorProperty =
            BindableProperty.Create(
                nameof(ThumbOverlayColor),
                typeof(Color),
                typeof(SliderToolBarItem),
                defaultValueCreator: (bindable) => ToolbarHelper.GetSliderThumbOverlayColor(),
                propertyChanged: OnThumbOverlayColorChanged);

        internal static readonly BindableProperty SliderTextSizeProperty
            = BindableProperty.Create(
                nameof(SliderTextSize),
                typeof(double),
                typeof(SliderToolBarItem),
                defaultValueCreator: (bindable) => 12d,
                propertyChanged: OnSliderTextSizeChanged);

        internal static readonly BindableProperty TooltipFillColorProperty =
            BindableProperty.Create(
                nameof(TooltipFillColor),
                typeof(Color),
                typeof(SliderToolBarItem),
                defaultValueCreator: (bindable) => ToolbarHelper.GetSliderColor(),
                propertyChanged: OnSliderTooltipSettingsChanged);

        internal static readonly BindableProperty TooltipTextColorProperty =
            BindableProperty.Create(
                nameof(TooltipTextColor),
                typeof(Color),
                typeof(SliderToolBarItem),
                defaultValueCreator: (bindable) => Colors.White,
                propertyChanged: OnSliderTooltipSettingsChanged);

        internal static readonly BindableProperty TooltipTextSizeProperty
            = BindableProperty.Create(
                nameof(TooltipTextSize),
                typeof(double),
                typeof(SliderToolBarItem),
                defaultValueCreator: (bindable) => 12d,
                propertyChanged: OnSliderTooltipSettingsChanged);

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SliderToolBarItem"/> class.
        /// </summary>
        /// <param name="isHorizontal">Indicates whether the slider is horizontal or vertical.</param>
        /// <param name="toolbarPosition">Specifies the position of the slider retrieved from the <see name="ToolbarItems"></see></param>
        /// <param name="textsColor">Holds the text color.</param>
        /// <param name="isRTL">Indicates that Layout direction of SfImageEditor is RTL.</param>
        internal SliderToolBarItem(bool isHorizontal, ToolbarPosition toolbarPosition, Color textsColor, bool isRTL)
        {
            // To apply the dynamic resources for this toolbar item.
            this.SetDynamicResources();

            // The orientation flag is set after SetDynamicResources but before
            // InitializeSliderSettings, because slider setup reads it to pick padding, margin and
            // orientation.
            this.isHorizontal = isHorizontal;
            this.DrawingOrder = DrawingOrder.NextOnTopOfChildren;
            // The slider must exist before InitializeSliderSettings runs and before any
            // property-changed callback can touch it; the callbacks skip their work while it is
            // still null.
            this.Slider = new SfSlider(true);
            this.InitializeSliderSettings(toolbarPosition);
            this.textColor = textsColor;
            this.Content = this.Slider;
            // The RTL flag is only read in OnDraw, so setting it after the content is assigned is
            // harmless.
            this.isRTL = isRTL;
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets a value for the Slider.
        /// </summary>
        internal SfSlider Slider
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the text displayed with the slider.
        /// </summary>
        internal string? Text
        {
            set
            {
                if (this.text == value)
                {
                    return;
                }

                this.text = value;
                this.InvalidateDrawable();
            }
        }

        /// <summary>
        /// Gets or sets a value to the TextColor.
        /// </summary>
        internal Color TextColor
        {
            get { return this.textColor; }
            set
            {
                if (this.textColor == value)
                {
                    return;
                }

                this.textColor = value;
                this.InvalidateDrawable();
            }
        }

        /// <summary>
        /// Gets or sets a value to the ActiveTrackFillColor.
        /// </summary>
        internal Color ActiveTrackFillColor
        {
            get { return (Color)this.GetValue(ActiveTrackFillColorProperty); }
        }

        /// <summary>
        /// Gets or sets a value to the ThumbOverlayColor.
        /// </summary>
        internal Color ThumbOverlayColor
        {
            get { return (Color)this.GetValue(ThumbOverlayColorProperty); }
        }

        /// <summary>
        /// Gets or sets a value to the SliderTextSize.
        /// </summary>
        internal double SliderTextSize
        {
            get { return (double)this.GetValue(SliderTextSizeProperty); }
        }

        /// <summary>
        /// Gets or sets a value to the TooltipFillColor.
        /// </summary>
        internal Color TooltipFillColor
        {
            get { return (Color)this.GetValue(TooltipFillColorProperty); }
        }

        /// <summary>
        /// Gets or sets a value to the TooltipTextColor.
        /// </summary>
        internal Color TooltipTextColor
        {
            get { return (Color)this.GetValue(TooltipTextColorProperty); }
        }

        /// <summary>
        /// Gets or sets a value to the TooltipTextSize.
        /// </summary>
        internal double TooltipTextSize
        {
            get { return (double)this.GetValue(TooltipTextSizeProperty); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Measures this instance with the specified width and height.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns>The desired size of this layout.</returns>
        protected override Size MeasureContent(double width, double height)
        {
            // A size of 55 or less is treated as too small to lay out in, and the explicit request
            // is used instead; a request left at -1 then flows through as the measured size.
            width = width <= 55 ? this.WidthRequest : width;
            height = height <= 55 ? this.HeightRequest : height;

            foreach (IView child in this.Children)
            {
                if (this.isHorizontal)
                {
                    // In horizontal mode the slider gets three quarters of the width, leaving the
                    // left quarter for the label drawn in OnDraw. For example, 400 wide gives the
                    // slider 300.
                    child.Measure(width * 0.75, height);
                }
                else
                {
                    child.Measure(width, height);
                }
            }

            return new Size(width, height);
        }

        /// <summary>
        /// Arranges to rectangle.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        /// <returns>The actual size used.</returns>
        protected override Size ArrangeContent(Rect bounds)
        {
            foreach (IView child in this.Children)
            {
                if (this.isHorizontal)
                {
                    // The slider starts at a quarter of the width, matching the space left for the
                    // label at measure time, e.g. x = 100 for 400 wide.
                    child.Arrange(new Rect(bounds.Width * 0.25, 0, child.DesiredSize.Width, bounds.Height));
                }
                else
                {
                    // Vertical mode draws no label, so the slider takes the full width.
                    child.Arrange(new Rect(0, 0, bounds.Width, child.DesiredSize.Height));
                }
            }

            return bounds.Size;
        }

        /// <summary>
        /// Draws the specified canvas.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="dirtyRect">Rectangle area to draw.</param>
        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            // Canvas state is saved and restored so the font colour and size set here do not leak
            // into later drawing.
            canvas.SaveState();

            // The label is drawn only in horizontal mode and only when there is text; vertical
            // mode has no room reserved for it.
            if (!string.IsNullOrEmpty(this.text) && this.isHorizontal)
            {
                canvas.FontColor = this.TextColor;
                canvas.FontSize = (float)this.SliderTextSize;

                float Y = 0;
                HorizontalAlignment horizontalAlignment;
                double X = 0;
                double SliderTextPadding = 8;
                // In RTL the label goes to the right of the slider and is left-aligned. Otherwise
                // it fills the reserved left quarter and is right-aligned so it sits against the
                // slider.
                if (isRTL)
                {
                    horizontalAlignment = HorizontalAlignment.Left;
                    X = this.Slider.Width + SliderTextPadding;
                }
                else
                {
                    horizontalAlignment = HorizontalAlignment.Right;
                    X = 0;
                }

                // A fixed 8-unit top offset moves the vertically centred text down relative to the
                // slider, which is top-aligned.
                Y = 8f;

                // The text box is a quarter of the dirty width, the same share MeasureContent
                // holds back from the slider.
                RectF textRect = new RectF((float)X, Y, dirtyRect.Width / 4, dirtyRect.Height);

                // Draw the text.
                canvas.DrawString(this.text, textRect, horizontalAlignment, VerticalAlignment.Center, TextFlow.ClipBounds);
            }

            canvas.RestoreState();
        }

        /// <inheritdoc/>
        protected override List<SemanticsNode>? GetSemanticsNodesCore(double width, double height)
        {
            // The node list is built once and then reused. Without text, null (or the earlier
            // list) is returned, so the label is not announced. A later change to Text does not
            // rebuild the node.
            if (this.semanticsNodes?.Count > 0 || string.IsNullOrEmpty(this.text))
            {
                return this.semanticsNodes;
            }

            this.semanticsNodes = new List<SemanticsNode>(1);

            SemanticsNode semanticsText = new SemanticsNode()
            {
                Bounds = new Rect(0, 0, width, height),
                Text = ToolbarHelper.GetLocalizedText(this.text) + ToolbarHelper.GetLocalizedText("Label"),
            };

            this.semanticsNodes.Add(semanticsText);
            return this.semanticsNodes;
        }

        /// <summary>
        /// Called when [active track fill color changed].
        /// </summary>
        /// <param name="bindable">The bindable.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        private static void OnActiveTrackFillColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            SliderToolBarItem? sliderToolbarItem = bindable as SliderToolBarItem;
            if (sliderToolbarItem != null && sliderToolbarItem.Slider != null)
            {
                // The thumb shares the active track colour, so both are updated together, matching
                // InitializeSliderSettings.
                sliderToolbarItem.Slider.TrackStyle.ActiveFill = sliderToolbarItem.ActiveTrackFillColor;
                sliderToolbarItem.Slider.ThumbStyle.Fill = sliderToolbarItem.ActiveTrackFillColor;
                sliderToolbarItem.InvalidateDrawable();
            }
        }

        /// <summary>
        /// Called when [thumb overlay color changed].
        /// </summary>
        /// <param name="bindable">The bindable.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        private static void OnThumbOverlayColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            SliderToolBarItem? sliderToolbarItem = bindable as SliderToolBarItem;
            if (sliderToolbarItem != null && sliderToolbarItem.Slider != null)
            {
                sliderToolbarItem.Slider.ThumbOverlayStyle.Fill = sliderToolbarItem.ThumbOverlayColor;
                sliderToolbarItem.InvalidateDrawable();
            }
        }

        /// <summary>
        /// Called when [slider text size changed].
        /// </summary>
        /// <param name="bindable">The bindable.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        private static void OnSliderTextSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            SliderToolBarItem? sliderToolbarItem = bindable as SliderToolBarItem;
            if (sliderToolbarItem != null && sliderToolbarItem.Slider != null)
            {
                sliderToolbarItem.InvalidateDrawable();
            }
        }

        /// <summary>
        /// Called when [slider tooltip settings prop changed].
        /// </summary>
        /// <param name="bindable">The bindable.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        private static void OnSliderTooltipSettingsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            SliderToolBarItem? sliderToolbarItem = bindable as SliderToolBarItem;
            if (sliderToolbarItem != null && sliderToolbarItem.Slider != null)
            {
                // The tooltip object is rebuilt as a whole, so a tooltip position set in
                // InitializeSliderSettings for vertical sliders at the Start position is replaced
                // here.
                sliderToolbarItem.InitializeSliderTooltip();
                sliderToolbarItem.InvalidateDrawable();
            }
        }

        /// <summary>
        /// Initialize the Slider Settings.
        /// </summary>
        /// <param name="toolbarPosition">Specifies the position of the slider retrieved from the <see name="ToolbarItems"></see></param>
        private void InitializeSliderSettings(ToolbarPosition toolbarPosition)
        {
            // The theme value can already be present because SetDynamicResources ran earlier in
            // the constructor; otherwise the default from ToolbarHelper is used.
            Color color = this.ActiveTrackFillColor;

            this.Slider.TrackStyle.ActiveSize = 4;
            this.Slider.TrackStyle.InactiveSize = 4;
            this.Slider.TrackStyle.ActiveFill = color;
            this.Slider.ThumbStyle.Fill = color;
            this.Slider.ThumbOverlayStyle.Fill = this.ThumbOverlayColor;
            this.Slider.ThumbStyle.Radius = 6;
            this.Slider.ThumbOverlayStyle.Radius = 10;

            // The tooltip must be created before the vertical branch below sets its position, or
            // that setting would land on an object that gets replaced.
            this.InitializeSliderTooltip();

            if (this.isHorizontal)
            {
                this.SetSliderPadding(new Thickness(5, 0));
                this.Slider.Margin = new Thickness(10, 0);
                this.Slider.Orientation = SliderOrientation.Horizontal;
                this.Slider.VerticalOptions = LayoutOptions.Start;
            }
            else
            {
                this.SetSliderPadding(new Thickness(0, 5));
                this.Slider.Margin = new Thickness(0, 10);
                this.Slider.VerticalOptions = LayoutOptions.Center;
                this.Slider.HorizontalOptions = LayoutOptions.Start;
                this.Slider.Orientation = SliderOrientation.Vertical;
                if (toolbarPosition == ToolbarPosition.Start)
                {
                    // A vertical slider at the Start position shows its tooltip on the right.
                    this.Slider.Tooltip.Position = SliderTooltipPosition.Right;
                }
            }
        }

        /// <summary>
        /// Sets the slider padding, falling back to zero padding when
        /// setting it is not supported.
        /// </summary>
        /// <param name="thickness">Thickness</param>
        private void SetSliderPadding(Thickness thickness)
        {
            // Some platforms throw NotImplementedException when the slider padding is set; zero
            // padding is used instead so construction does not fail.
            try
            {
                this.Slider.Padding = thickness;
            }
            catch (System.NotImplementedException)
            {
                this.Slider.Padding = Thickness.Zero;
            }
        }

        /// <summary>
        /// Initializes the slider tooltip.
        /// </summary>
        private void InitializeSliderTooltip()
        {
            this.Slider.Tooltip = new SliderTooltip()
            {
                Fill = this.TooltipFillColor,
                TextColor = this.TooltipTextColor,
                FontSize = this.TooltipTextSize,
                Padding = new Thickness(3),
                NumberFormat = "0.#0",
            };
        }

        /// <summary>
        /// Sets the dynamic resources.
        /// </summary>
        private void SetDynamicResources()
        {
            // Dynamic resources are bound first, so theme values can override the
            // defaultValueCreator values before slider setup reads them.
            this.SetDynamicResource(SliderToolBarItem.ActiveTrackFillColorProperty, "SfSliderNormalActiveTrackFillBrush");
            this.SetDynamicResource(SliderToolBarItem.ThumbOverlayColorProperty, "SfSliderThumbOverlayBrush");
            this.SetDynamicResource(SliderToolBarItem.TooltipFillColorProperty, "SfSliderNormalTooltipFillBrush");
            this.SetDynamicResource(SliderToolBarItem.TooltipTextColorProperty, "SfSliderNormalTooltipTextColor");
            this.SetDynamicResource(SliderToolBarItem.SliderTextSizeProperty, "SfSliderNormalActiveLabelFontSize");
            this.SetDynamicResource(SliderToolBarItem.TooltipTextSizeProperty, "SfSliderNormalTooltipFontSize");
        }

        #endregion
    }
}
