/*
 * Adds an image editor extension that finds the toolbar item wrapping a given slider, refreshes
 * that slider, then re-runs layout on the item's view and its direct parent, keeping their current
 * bounds.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Sliders;
using Syncfusion.Maui.Toolbar;
using System.Linq;

namespace Syncfusion.Maui.ImageEditor
{
    internal static partial class ToolbarHelper
    {
        /// <summary>
        /// Refreshes the layout of the toolbar item that hosts the provided slider instance, if such an item exists.
        /// </summary>
        /// <param name="editor">ImageEditor instance.</param>
        /// <param name="slider">Input slider instance.</param>
        internal static void UpdateToolbar(this SfImageEditor editor,SfSlider slider)
        {
            if (editor != null && editor.Toolbar != null)
            {
                var toolbar = editor.Toolbar;
                // Searches the main toolbar items first, matching the hosted slider by reference;
                // the first match wins.
                var item = (from i in toolbar.Items where (i.View as SliderToolBarItem)!= null && (i.View as SliderToolBarItem).Slider == slider select i).FirstOrDefault();
                // Only when no main item matches are the expanded items searched.
                if(item == null)
                    item = (from i in toolbar.ExpandedToolbarItems where (i.View as SliderToolBarItem) != null &&(i.View as SliderToolBarItem).Slider == slider select i).FirstOrDefault();
                // If neither collection hosts the slider, nothing is refreshed.
                if(item != null)
                {
                    slider.UpdateView();
                    var view= item.View as View;
                    // Measures and arranges with the view's own current size and position, so
                    // layout is redone without moving or resizing it.
                    view.Measure(view.Width, view.Height);
                    view.Arrange(new Rect(view.X, view.Y,view.Width,view.Height));
                    // The parent is laid out the same way, only when it is a VisualElement.
                    var parent = view.Parent as VisualElement;
                    if(parent != null)
                    {
                        parent.Measure(parent.Width, parent.Height);
                        parent.Arrange(new Rect(parent.X,parent.Y, parent.Width, parent.Height));
                    }
                }
            }

        }
    }
}
