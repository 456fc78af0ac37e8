/*
 * Supplies the fixed sizes, colors and item-name lists that the image editor's toolbars are laid
 * out and filled from. GetToolbarSize picks a base height from a custom size, a footer-panel
 * default or a plain default, and then adds the footer height. GetToolbarNameList maps a toolbar
 * key to the ordered names of its items, and GetAnnotationShape turns the shape item names back
 * into AnnotationShape values. SetIconSelection toggles or forces an icon item's selected state
 * and clears the previously selected item. None of the methods shown read or write fields, so they
 * can be called in any order.
 */
namespace Syncfusion.Maui.ImageEditor
{
    using Microsoft.Maui.Graphics;
    using Syncfusion.Maui.Toolbar;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Specifies the helper class for ImageEditorToolbar.
    /// </summary>
    internal static partial class ToolbarHelper
    {
        #region Internal Methods

        /// <summary>
        /// Gets the toolbar size.
        /// </summary>
        /// <param name="imageEditorToolbar">The image editor toolbar.</param>
        /// <param name="isMobile">The is mobile.</param>
        /// <param name="hasFooterPanel">The has footer panel.</param>
        /// <param name="footerHeight">The footer height.</param>
        /// <returns>Toolbar size.</returns>
        internal static double GetToolbarSize(ImageEditorToolbar imageEditorToolbar, bool isMobile, bool hasFooterPanel, double footerHeight)
        {
            double height;
            // A Size of -1 means no custom size. Any other value, including 0 or other negatives,
            // is used as the height unchanged. For example, Size 60 with footerHeight 40 returns
            // 100.
            if (imageEditorToolbar.Size != -1) // Developer has set the custom height
            {
                height = imageEditorToolbar.Size;
            }
            else if (hasFooterPanel)
            {
                // The footer-panel default applies only when no custom size is set. It is 55 on
                // mobile and 80 elsewhere.
                height = isMobile ? 55 : 80;
            }
            else
            {
                height = 48;
            }

            // The footer height is added in every branch, including the custom-size one. With no
            // custom size, no footer panel and footerHeight 0, the result is 48.
            return height + footerHeight;
        }

        /// <summary>
        /// Gets the slider width.
        /// </summary>
        /// <returns>Slider width.</returns>
        internal static double GetSliderWidth()
        {
            // A constant width that takes no layout input, so it does not adapt to the toolbar or
            // screen width.
            return 320;
        }

        /// <summary>
        /// Gets the seperator width.
        /// </summary>
        /// <returns>Seperator width.</returns>
        internal static double GetSeparatorWidth()
        {
            // A constant width that does not depend on the toolbar height, unlike
            // GetSeparatorHeight.
            return 8;
        }

        /// <summary>
        /// Gets the separator height.
        /// </summary>
        /// <param name="toolbarHeight">The toolbar height.</param>
        /// <returns>Returns the separator height.</returns>
        internal static double GetSeparatorHeight(double toolbarHeight)
        {
            // Below 28 the separator takes the full toolbar height, so it is never taller than the
            // toolbar. From 28 up it is the toolbar height minus 16, but never less than 28. For
            // example, 48 gives 32, 40 gives 28 (max of 28 and 24), and 20 gives 20.
            if (toolbarHeight < 28)
                return toolbarHeight;
            else
                return Math.Max(28, toolbarHeight - 16);
        }

        /// <summary>
        /// Gets the slider color.
        /// </summary>
        /// <returns>Slider color.</returns>
        internal static Color GetSliderColor()
        {
            // A new Color is parsed from the hex string on every call, so callers receive separate
            // instances.
            return Color.FromArgb("#6750A4");
        }

        /// <summary>
        /// Gets the slider overlay color of thumb.
        /// </summary>
        /// <returns>overlay color.</returns>
        internal static Color GetSliderThumbOverlayColor()
        {
            // Parsed from its hex string on each call, like the other color getters.
            return Color.FromArgb("#e0d8eb");
        }

        /// <summary>
        /// Returns the icon color for opacity toolbar icons.
        /// </summary>
        /// <returns>Returns the icon color for opacity toolbar.</returns>
        internal static Color GetOpacityIconColor()
        {
            // Parsed from its hex string on each call, like the other color getters.
            return Color.FromArgb("#B9B9B9");
        }

        /// <summary>
        /// Changes the toolbar icon appearance depending on its selection.
        /// </summary>
        /// <param name="toolbarItem"> The toolbar item.</param>
        /// <param name="selectedItem"> The selected toolbar item.</param>
        /// <param name="isSelected"> The indicate whether the toolbar item should be selected or not.</param>
        /// <param name="toggleSelection"> The indicate whether the toolbar item selection state should be toggled.</param>
        internal static void SetIconSelection(SfToolbarItem toolbarItem, SfToolbarItem selectedItem, bool isSelected = false, bool toggleSelection = true)
        {
            // When toggleSelection is false this step is skipped and only the deselection below
            // runs. A null item, or one whose View is not an IconToolBarItem, is ignored.
            // isSelected true forces selection; otherwise the current state flips, so an item that
            // is already selected becomes unselected.
            if (toggleSelection && toolbarItem?.View is IconToolBarItem iconToolBarItem)
            {
                iconToolBarItem.IsSelected = isSelected || !iconToolBarItem.IsSelected;
            }

            // The previously selected item is cleared only when it differs from the item just
            // handled. Passing the same item for both keeps the state set above. A null
            // selectedItem is skipped by the null-conditional access.
            if (toolbarItem != selectedItem && selectedItem?.View is IconToolBarItem iconToolBarItem1)
            {
                iconToolBarItem1.IsSelected = false;
            }
        }

        /// <summary>
        /// Gets the default colors for color palette.
        /// </summary>
        /// <returns>Color list.</returns>
        internal static List<Color> GetColorPaletteColors()
        {
            // A fresh list is built on each call, so a caller can add or remove colors without
            // affecting other palettes. The list holds eight entries, one of them parsed from a
            // hex string instead of RGB components.
            return new List<Color>()
            {
                Colors.Black,
                Colors.White,
                Color.FromRgb(247, 189, 72),
                Color.FromRgb(191, 59, 73),
                Color.FromRgb(80, 159, 79),
                Color.FromRgb(76, 111, 177),
                Color.FromRgba("#CC6952"),
                Color.FromRgb(78, 160, 155)
            };
        }

        /// <summary>
        /// Gets the annotation shape
        /// </summary>
        /// <param name="shape">The shape</param>
        /// <returns>The <see cref="AnnotationShape"/></returns>
        internal static AnnotationShape GetAnnotationShape(string shape)
        {
            // Matching is exact and case-sensitive against the names listed under "Shape" in
            // GetToolbarNameList. Any unknown string, and null, falls to the default branch and
            // yields Rectangle.
            switch (shape)
            {
                case "Rectangle":
                    return AnnotationShape.Rectangle;
                case "Circle":
                    return AnnotationShape.Circle;
                case "Arrow":
                    return AnnotationShape.Arrow;
                case "Line":
                    return AnnotationShape.Line;
                case "Dotted":
                    return AnnotationShape.Dotted;
                case "DoubleArrow":
                    return AnnotationShape.DoubleArrow;
                case "DottedArrow":
                    return AnnotationShape.DottedArrow;
                case "DottedDoubleArrow":
                    return AnnotationShape.DottedDoubleArrow;
                case "Polygon":
                    return AnnotationShape.Polygon;
                case "Polyline":
                    return AnnotationShape.Polyline;
                default:
                    return AnnotationShape.Rectangle;
            }
        }

        /// <summary>
        /// Gets the toolbar name list.
        /// </summary>
        /// <param name="toolbar">The toolbar name.</param>
        /// <returns>Toolbar list.</returns>
        internal static List<string> GetToolbarNameList(string toolbar)
        {
            // A new list is returned on each call. An unknown key matches no case and returns this
            // list empty, not null.
            List<string> toolList = new List<string>();

            // The order of the Add calls is the order of the names in the returned list.
            switch (toolbar)
            {
                case "Undo":
                    toolList.Add("Browse");
                    // "Separator" can appear more than once in one list, so entry names are not
                    // unique and an item cannot be identified by its name alone.
                    toolList.Add("Separator");
                    toolList.Add("Undo");
                    toolList.Add("Redo");
                    break;

                case "Zoom":
                    toolList.Add("ZoomOut");
                    toolList.Add("ZoomIn");
                    break;

                case "Save":
                    toolList.Add("Reset");
                    toolList.Add("Separator");
                    toolList.Add("Save");
                    toolList.Add("SaveEdit");
                    break;

                case "Footer":
                    toolList.Add("Crop");
                    toolList.Add("Shape");
                    toolList.Add("Text");
                    toolList.Add("Pen");
                    toolList.Add("Effects");
                    break;

                case "Transform":
                    toolList.Add("Back");
                    toolList.Add("Separator");
                    toolList.Add("Rotate");
                    toolList.Add("FlipHorizontal");
                    toolList.Add("FlipVertical");
                    break;

                case "Crop":
                    // The crop names are lowercase words and ratio strings, unlike the other
                    // lists, so code that matches on these names must use this exact spelling.
                    toolList.Add("custom");
                    toolList.Add("original");
                    toolList.Add("circle");
                    toolList.Add("ellipse");
                    toolList.Add("square");
                    toolList.Add("3:1");
                    toolList.Add("3:2");
                    toolList.Add("4:3");
                    toolList.Add("5:4");
                    toolList.Add("7:5");
                    toolList.Add("16:9");
                    break;

                case "Shape":
                    // These strings are exactly the ones GetAnnotationShape accepts. Only the
                    // listing order differs from that switch.
                    toolList.Add("Rectangle");
                    toolList.Add("Circle");
                    toolList.Add("Line");
                    toolList.Add("Arrow");
                    toolList.Add("DoubleArrow");
                    toolList.Add("Dotted");
                    toolList.Add("DottedArrow");
                    toolList.Add("DottedDoubleArrow");
                    toolList.Add("Polygon");
                    toolList.Add("Polyline");
                    break;

                case "ShapeProperty":
                    toolList.Add("Back");
                    toolList.Add("Separator");
                    toolList.Add("ShapeStrokeColor");
                    toolList.Add("ShapeStrokeThickness");
                    toolList.Add("Separator");
                    toolList.Add("Delete");
                    break;

                case "ShapeStrokeColor":
                    toolList.Add("ShapeStroke");
                    toolList.Add("ShapeFill");
                    // Two consecutive "Separator" entries are added here, so this list has five
                    // names but only three distinct non-separator items.
                    toolList.Add("Separator");
                    toolList.Add("Separator");
                    toolList.Add("ShapeStrokeOpacity");
                    break;

                case "Text":
                    toolList.Add("Back");
                    toolList.Add("Separator");
                    toolList.Add("AddText");
                    toolList.Add("FontFamily");
                    toolList.Add("TextColor");
                    toolList.Add("TextBackground");
                    toolList.Add("FontAttributes");
                    toolList.Add("TextAlignment");
                    toolList.Add("Separator");
                    toolList.Add("Delete");
                    break;

                case "FontFamily":
                    // Apart from "DefaultText", each entry is a font family name given as a single
                    // word without spaces.
                    toolList.Add("DefaultText");
                    toolList.Add("Handlee");
                    toolList.Add("PinyonScript");
                    toolList.Add("KaushanScript");
                    toolList.Add("Boogaloo");
                    break;
                
                case "TextColor":
                    // The TextColor and TextBackground lists each contain just a separator
                    // followed by their opacity item.
                    toolList.Add("Separator");
                    toolList.Add("TextColorOpacity");
                    break;

                case "TextBackground":
                    toolList.Add("Separator");
                    toolList.Add("TextBackgroundOpacity");
                    break;

                case "FontAttributes":
                    toolList.Add("Bold");
                    toolList.Add("Italic");
                    break;

                case "TextAlignment":
                    toolList.Add("Start");
                    toolList.Add("Center");
                    toolList.Add("End");
                    break;

                case "Pen":
                    toolList.Add("Back");
                    toolList.Add("Separator");
                    toolList.Add("PenStrokeThickness");
                    toolList.Add("PenStrokeColor");
                    toolList.Add("Separator");
                    toolList.Add("Delete");
                    break;

                case "PenStrokeColor":
                    // Same shape as the text color lists: a separator followed by the pen's
                    // opacity item.
                    toolList.Add("Separator");
                    toolList.Add("PenStrokeOpacity");
                    break;

                case "Effects":
                    // Like the other edit toolbars, this one starts with "Back" and a separator
                    // before the adjustment items.
                    toolList.Add("Back");
                    toolList.Add("Separator");
                    toolList.Add("Brightness");
                    toolList.Add("Contrast");
                    toolList.Add("Hue");
                    toolList.Add("Saturation");
                    toolList.Add("Exposure");
                    toolList.Add("Opacity");
                    toolList.Add("Blur");
                    toolList.Add("Sharpen");
                    break;
            }

            // The caller owns the returned list, and its length varies by key, from 0 for unknown
            // keys up to 11 for "Crop".
            return toolList;
        }

        #endregion
    }
}
