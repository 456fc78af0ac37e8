using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Represents the Class used for layout the tabview and slider.
    /// </summary>
    internal class ToolbarCustomLayout : SfView
    {
        #region Fields

        /// <summary>
        /// Holds the content size for the view.
        /// </summary>
        private double contentSize;

        /// <summary>
        /// Indicates whether this custom layout is horizontal or not.
        /// </summary>
        private bool isHorizontal;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolbarCustomLayout"/> class.
        /// </summary>
        /// <param name="horizontal">indicates horizontal or vertical.</param>
        public ToolbarCustomLayout(bool horizontal)
        {
            this.isHorizontal = horizontal;
        }

        #region Methods

        /// <summary>
        /// Measures the specified width and height.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns>The size of the layout.</returns>
        protected override Size MeasureContent(double width, double height)
        {
            // The total is reset on every measure, because ArrangeContent centres the children
            // using the sum from the latest pass.
            this.contentSize = 0;

            double contentWidth = width;
            double contentHeight = height;

            Size desiredSize;
            int firstIndex;
            int lastIndex;

            // When there are exactly two children and the toolbar has more than two items, the
            // second child is measured first and the loop below then measures only the toolbar, in
            // the space that remains. In every other case the first child is measured first and
            // the rest follow.
            if (this.Children.Count == 2 && (this.Children[0] as SfToolbar)?.Items?.Count > 2)
            {
                desiredSize = this.Children[1].Measure(width, height);
                firstIndex = 0;
                lastIndex = 0;
            }
            else
            {
                desiredSize = this.Children[0].Measure(width, height);
                firstIndex = 1;
                lastIndex = this.Children.Count - 1;
            }

            if (this.isHorizontal)
            {
                this.contentSize += desiredSize.Width;
                // The remaining space is clamped at zero so later children are never measured with
                // a negative size.
                contentWidth = Math.Max(0, contentWidth - desiredSize.Width);
            }
            else
            {
                this.contentSize += desiredSize.Height;
                contentHeight = Math.Max(0, contentHeight - desiredSize.Height);
            }

            // Children are visited from last to first. Null and invisible children add nothing to
            // the total.
            for (int i = lastIndex; i >= firstIndex; i--)
            {
                var child = this.Children[i];

                if (child == null)
                {
                    continue;
                }

                if (child is not View view || !view.IsVisible)
                {
                    continue;
                }

                if (this.isHorizontal)
                {
                    desiredSize = child.Measure(contentWidth, height);
                    this.contentSize += desiredSize.Width;
                    contentWidth = Math.Max(0, contentWidth - desiredSize.Width);
                }
                else
                {
                    desiredSize = child.Measure(width, contentHeight);
                    this.contentSize += desiredSize.Height;
                    contentHeight = Math.Max(0, contentHeight - desiredSize.Height);
                }
            }

            // The layout always reports the full size it was given, whatever its children need.
            return new Size(width, height);
        }

        /// <summary>
        /// Arranges the specified bounds.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        /// <returns>The Size of that view.</returns>
        protected override Size ArrangeContent(Rect bounds)
        {
            if (this.isHorizontal)
            {
                double x = 0;

                // Children are centred only when they fit. Otherwise they start at x = 0 and
                // overflow to the right. For example, bounds 400 wide with content 300 give x =
                // 50.
                if (bounds.Width > this.contentSize)
                {
                    x = bounds.Center.X - this.contentSize / 2;
                }

                // Every child is placed here, but only visible ones, as counted in contentSize,
                // move later children along.
                foreach (var child in this.Children)
                {
                    child.Arrange(new Rect(x, bounds.Y, child.DesiredSize.Width, child.DesiredSize.Height));
                    if (child is View view && view.IsVisible)
                    {
                        x += child.DesiredSize.Width;
                    }
                }
            }
            else
            {
                // Vertical mode stacks the children from the top and does no centring.
                double y = 0;
                foreach (var child in this.Children)
                {
                    child.Arrange(new Rect(bounds.X, y, child.DesiredSize.Width, child.DesiredSize.Height));
                    y += child.DesiredSize.Height;
                }
            }

            return bounds.Size;
        }

        #endregion
    }
}
