/*
 * Builds the image editor's toolbars and works out where they and the image go.
 * CreateHeaderToolbar and CreateFooterToolbar build a header and a footer toolbar from named item
 * lists, and the footer's Crop, Shape, Text, Pen and Effects items get nested sub-toolbars.
 * GetImageSize subtracts every laid-out toolbar's size from the available area to get the image
 * rectangle. ArrangeToolbar then places each toolbar view around that rectangle, using running X/Y
 * offsets passed by reference. The remaining helpers map item names to effects, crop types,
 * tooltips and localized labels, and paint the hover, selection and keyboard-focus backgrounds on
 * a canvas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Toolbar;
using Microsoft.Maui.Layouts;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Represents the ToolbarHelper class.
    /// </summary>
    internal static partial class ToolbarHelper
    {
        /// <summary>
        /// Change the state of the toolbar icon based on the enabled/disabled state.
        /// </summary>
        /// <param name="item">The toolbar item.</param>
        /// <param name="isEnabled">The enabled state.</param>
        /// <param name="toolbarSettings">The toolbar settings.</param>
        internal static void ChangeToolbarIconState(SfToolbarItem item, bool isEnabled, ImageEditorToolbarSettings toolbarSettings)
        {
            // The type pattern also rejects a null item. Items with no view are skipped, because
            // both the enabled flag and the icon color live on the view.
            if (item is not SfToolbarItem toolbarItem || toolbarItem.View is null)
            {
                return;
            }

            // Turning off the view's IsEnabled stops input to it. The color change below only
            // changes how it looks.
            toolbarItem.View.IsEnabled = isEnabled;
            // Enabled items use the settings' IconColor and disabled items use DisabledColor, so
            // the colors follow whatever the settings hold when this is called.
            Color currentColor = isEnabled ? toolbarSettings.IconColor : toolbarSettings.DisabledColor;
            // Only IconToolBarItem views have an icon color to recolor. Other view types only get
            // the IsEnabled change.
            if (toolbarItem.View is IconToolBarItem view)
            {
                view.IconColor = currentColor;
            }
        }
        
        /// <summary>
        /// Draws the selection background for the toolbar item.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="rect">The bounds.</param>
        /// <param name="isShowSingleRow">A value indicating whether to show a single row.</param>
        /// <param name="selectionColor">The selection color.</param>
        internal static void DrawSelection(ICanvas canvas, RectF rect, bool isShowSingleRow, Color selectionColor)
        {
            // Saving and restoring the canvas state keeps the selection fill color from leaking
            // into later drawing on the same canvas.
            canvas.SaveState();
            // A single row uses a fixed 4-point corner. Otherwise the radius is rect.Center.X. For
            // a rect at the origin that is half the width, so a 40x40 rect becomes a circle with
            // radius 20.
            float cornerValue = isShowSingleRow ? 4f : rect.Center.X;
            canvas.FillColor = selectionColor;
            canvas.FillRoundedRectangle(rect, cornerValue);
            canvas.RestoreState();
        }

        /// <summary>
        /// Gets the effect type from the string value.
        /// </summary>
        /// <param name="item">The string value.</param>
        /// <returns>The image effect.</returns>
        internal static ImageEffect GetEffect(string item)
        {
            // Matching is exact and case-sensitive. Any other string, including null or a crop or
            // shape name, maps to ImageEffect.None.
            return item switch
            {
                "Blur" => ImageEffect.Blur,
                "Contrast" => ImageEffect.Contrast,
                "Sharpen" => ImageEffect.Sharpen,
                "Brightness" => ImageEffect.Brightness,
                "Saturation" => ImageEffect.Saturation,
                "Hue" => ImageEffect.Hue,
                "Opacity" => ImageEffect.Opacity,
                "Exposure" => ImageEffect.Exposure,
                _ => ImageEffect.None,
            };
        }

        /// <summary>
        /// Draws the hover effect.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="rect">The bounds.</param>
        /// <param name="isShowSingleRow">A value indicating whether to show a single row.</param>
        /// <param name="hoverColor">The hover color.</param>
        internal static void DrawHover(ICanvas canvas, RectF rect, bool isShowSingleRow, Color hoverColor)
        {
            // The state is saved first so the hover fill color is undone by RestoreState and does
            // not carry over to the item's next drawing.
            canvas.SaveState();
            canvas.FillColor = hoverColor;
            // The corner rule is the same as in DrawSelection, so hover and selection backgrounds
            // have the same shape.
            float cornerValue = isShowSingleRow ? 4f : rect.Center.X;
            canvas.FillRoundedRectangle(rect, cornerValue);
            canvas.RestoreState();
        }

        /// <summary>
        /// Draws the keyboard focus effect.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="rect">The bounds.</param>
        /// <param name="isShowSingleRow">A value indicating whether to show a single row.</param>
        /// <param name="focusBorderColor">The focus border color.</param>
        /// <param name="focusBackground">The focus background.</param>
        internal static void DrawKeyboardFocus(ICanvas canvas, RectF rect, bool isShowSingleRow, Color focusBackground, Color focusBorderColor)
        {
            // The border and the fill are drawn in two steps, each on a smaller rect, all inside
            // one saved state.
            canvas.SaveState();
            float strokeWidth = 2;
            // A stroke is centered on its path. Shrinking the rect by the stroke width and moving
            // it to (1,1) keeps the 2-point border inside the bounds. For a 40x40 rect the border
            // path is (1,1,38,38).
            rect.Width = rect.Width - strokeWidth;
            rect.Height = rect.Height - strokeWidth;
            // X and Y are set to half the stroke width, not offset from the incoming position, so
            // the rect is treated as being in the item's own coordinates with its origin at zero.
            rect.X = strokeWidth / 2;
            rect.Y = strokeWidth / 2;
            canvas.StrokeSize = strokeWidth;
            canvas.StrokeColor = focusBorderColor;
            canvas.Antialias = true;
            // The border always has a fixed 4-point corner, whatever isShowSingleRow is.
            canvas.DrawRoundedRectangle(rect, 4);
            canvas.FillColor = focusBackground;
            // The fill is shrunk by the stroke width again and moved in by half of it, so it sits
            // inside the border. For 40x40 this gives (2,2,36,36).
            rect.Width = rect.Width - strokeWidth;
            rect.Height = rect.Height - strokeWidth;
            rect.X = rect.X + (strokeWidth / 2);
            rect.Y = rect.Y + (strokeWidth / 2);
            // In multi-row mode the radius is the fill's Center.X. For the 40x40 example that is 2
            // + 18 = 20, which is wider than the 36-point fill's half-width.
            float cornerValue = isShowSingleRow ? 4f : rect.Center.X;
            canvas.FillRoundedRectangle(rect, cornerValue);
            canvas.RestoreState();
        }

        /// <summary>
        /// Gets the tooltip text.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The tooltip text.</returns>
        internal static string GetTooltipText(string item)
        {
            // Each toolbar item name maps to a localized tooltip. Several property names share one
            // resource key: all five opacity variants use "Opacity", both stroke thickness names
            // use "Stroke thickness", and both stroke color names use "Color". Names not listed,
            // such as "Separator" or the crop ratios, return an empty string.
            return item switch
            {
                "Browse" => SfImageEditorResources.GetLocalizedString("Browse"),
                "Undo" => SfImageEditorResources.GetLocalizedString("Undo"),
                "Redo" => SfImageEditorResources.GetLocalizedString("Redo"),
                "ZoomIn" => SfImageEditorResources.GetLocalizedString("Zoom in"),
                "ZoomOut" => SfImageEditorResources.GetLocalizedString("Zoom out"),
                "Reset" => SfImageEditorResources.GetLocalizedString("Reset"),
                "Save" => SfImageEditorResources.GetLocalizedString("Save"),
                "SaveEdit" => SfImageEditorResources.GetLocalizedString("Save edit"),
                "Crop" => SfImageEditorResources.GetLocalizedString("Crop"),
                "Shape" => SfImageEditorResources.GetLocalizedString("Shape"),
                "Text" => SfImageEditorResources.GetLocalizedString("Text"),
                "Pen" => SfImageEditorResources.GetLocalizedString("Pen"),
                "Effects" => SfImageEditorResources.GetLocalizedString("Effects"),
                "Back" => SfImageEditorResources.GetLocalizedString("Back"),
                "Blur" => SfImageEditorResources.GetLocalizedString("Blur"),
                "Contrast" => SfImageEditorResources.GetLocalizedString("Contrast"),
                "Sharpen" => SfImageEditorResources.GetLocalizedString("Sharpen"),
                "Brightness" => SfImageEditorResources.GetLocalizedString("Brightness"),
                "Saturation" => SfImageEditorResources.GetLocalizedString("Saturation"),
                "Hue" => SfImageEditorResources.GetLocalizedString("Hue"),
                "Opacity" or "ShapeStrokeOpacity" or "PenStrokeOpacity" or "TextColorOpacity" or "TextBackgroundOpacity" 
                    => SfImageEditorResources.GetLocalizedString("Opacity"),
                "Exposure" => SfImageEditorResources.GetLocalizedString("Exposure"),
                "Rotate" => SfImageEditorResources.GetLocalizedString("Rotate"),
                "FlipHorizontal" => SfImageEditorResources.GetLocalizedString("Flip horizontal"),
                "FlipVertical" => SfImageEditorResources.GetLocalizedString("Flip vertical"),
                "PenStrokeThickness" or "ShapeStrokeThickness" => SfImageEditorResources.GetLocalizedString("Stroke thickness"),
                "ShapeStrokeColor" or "PenStrokeColor" => SfImageEditorResources.GetLocalizedString("Color"),
                "Delete" => SfImageEditorResources.GetLocalizedString("Delete"),
                "ShapeFill" => SfImageEditorResources.GetLocalizedString("Fill"),
                "ShapeStroke" => SfImageEditorResources.GetLocalizedString("Stroke"),
                "FontFamily" => SfImageEditorResources.GetLocalizedString("Font family"),
                "FontSize" => SfImageEditorResources.GetLocalizedString("Font size"),
                "TextColor" => SfImageEditorResources.GetLocalizedString("Text color"),
                "TextAlignment" => SfImageEditorResources.GetLocalizedString("Text alignment"),
                "FontAttributes" => SfImageEditorResources.GetLocalizedString("Font attributes"),
                "AddText" => SfImageEditorResources.GetLocalizedString("Add text"),
                "TextBackground" => SfImageEditorResources.GetLocalizedString("Background"),
                _ => string.Empty
            };
        }

        /// <summary>
        /// Gets the localized text.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>Localized text.</returns>
        internal static string GetLocalizedText(string item)
        {
            // This works like GetTooltipText but covers more names: crop ratio and crop shape
            // keys, shape names, font families, font attributes, alignments, and the plain
            // "Stroke", "Button" and "Label". It leaves out "TextBackgroundOpacity", so that name
            // returns an empty string here. Lookup is case-sensitive, so "circle" (a crop key) and
            // "Circle" (a shape) have separate entries.
            return item switch
            {
                "Browse" => SfImageEditorResources.GetLocalizedString("Browse"),
                "Undo" => SfImageEditorResources.GetLocalizedString("Undo"),
                "Redo" => SfImageEditorResources.GetLocalizedString("Redo"),
                "ZoomIn" => SfImageEditorResources.GetLocalizedString("Zoom in"),
                "ZoomOut" => SfImageEditorResources.GetLocalizedString("Zoom out"),
                "Reset" => SfImageEditorResources.GetLocalizedString("Reset"),
                "Save" => SfImageEditorResources.GetLocalizedString("Save"),
                "SaveEdit" => SfImageEditorResources.GetLocalizedString("Save edit"),
                "Crop" => SfImageEditorResources.GetLocalizedString("Crop"),
                "Shape" => SfImageEditorResources.GetLocalizedString("Shape"),
                "Text" => SfImageEditorResources.GetLocalizedString("Text"),
                "Pen" => SfImageEditorResources.GetLocalizedString("Pen"),
                "Effects" => SfImageEditorResources.GetLocalizedString("Effects"),
                "Back" => SfImageEditorResources.GetLocalizedString("Back"),
                "Blur" => SfImageEditorResources.GetLocalizedString("Blur"),
                "Contrast" => SfImageEditorResources.GetLocalizedString("Contrast"),
                "Sharpen" => SfImageEditorResources.GetLocalizedString("Sharpen"),
                "Brightness" => SfImageEditorResources.GetLocalizedString("Brightness"),
                "Saturation" => SfImageEditorResources.GetLocalizedString("Saturation"),
                "Hue" => SfImageEditorResources.GetLocalizedString("Hue"),
                "Opacity" or "ShapeStrokeOpacity" or "PenStrokeOpacity" or "TextColorOpacity" => SfImageEditorResources.GetLocalizedString("Opacity"),
                "Exposure" => SfImageEditorResources.GetLocalizedString("Exposure"),
                "Rotate" => SfImageEditorResources.GetLocalizedString("Rotate"),
                "FlipHorizontal" => SfImageEditorResources.GetLocalizedString("Flip horizontal"),
                "FlipVertical" => SfImageEditorResources.GetLocalizedString("Flip vertical"),
                "PenStrokeThickness" or "ShapeStrokeThickness" => SfImageEditorResources.GetLocalizedString("Stroke thickness"),
                "ShapeStrokeColor" or "PenStrokeColor" => SfImageEditorResources.GetLocalizedString("Color"),
                "Delete" => SfImageEditorResources.GetLocalizedString("Delete"),
                "ShapeFill" => SfImageEditorResources.GetLocalizedString("Fill"),
                "ShapeStroke" or "Stroke" => SfImageEditorResources.GetLocalizedString("Stroke"),
                "FontFamily" => SfImageEditorResources.GetLocalizedString("Font family"),
                "FontSize" => SfImageEditorResources.GetLocalizedString("Font size"),
                "TextColor" => SfImageEditorResources.GetLocalizedString("Text color"),
                "TextAlignment" => SfImageEditorResources.GetLocalizedString("Text alignment"),
                "FontAttributes" => SfImageEditorResources.GetLocalizedString("Font attributes"),
                "AddText" => SfImageEditorResources.GetLocalizedString("Add text"),
                "Button"=>SfImageEditorResources.GetLocalizedString("Button"),
                "Label" => SfImageEditorResources.GetLocalizedString("Label"),
                "3:1"=> SfImageEditorResources.GetLocalizedString("3:1"),
                "3:2" => SfImageEditorResources.GetLocalizedString("3:2"),
                "4:3" => SfImageEditorResources.GetLocalizedString("4:3"),
                "5:4" => SfImageEditorResources.GetLocalizedString("5:4"),
                "7:5" => SfImageEditorResources.GetLocalizedString("7:5"),
                "16:9" => SfImageEditorResources.GetLocalizedString("16:9"),
                "custom" => SfImageEditorResources.GetLocalizedString("custom"),
                "original"=> SfImageEditorResources.GetLocalizedString("original"),
                "circle" => SfImageEditorResources.GetLocalizedString("circle"),
                "ellipse" => SfImageEditorResources.GetLocalizedString("ellipse"),
                "square" => SfImageEditorResources.GetLocalizedString("square"),
                "Rectangle" => SfImageEditorResources.GetLocalizedString("Rectangle"),
                "Circle" => SfImageEditorResources.GetLocalizedString("Circle"),
                "Line" => SfImageEditorResources.GetLocalizedString("Line"),
                "Arrow" => SfImageEditorResources.GetLocalizedString("Arrow"),
                "DoubleArrow" => SfImageEditorResources.GetLocalizedString("DoubleArrow"),
                "Dotted" => SfImageEditorResources.GetLocalizedString("Dotted"),
                "DottedArrow" => SfImageEditorResources.GetLocalizedString("DottedArrow"),
                "DottedDoubleArrow" => SfImageEditorResources.GetLocalizedString("DottedDoubleArrow"),
                "Double tab to activate" => SfImageEditorResources.GetLocalizedString("Double tab to activate"),
                "Boogaloo" => SfImageEditorResources.GetLocalizedString("Boogaloo"),
                "Handlee" => SfImageEditorResources.GetLocalizedString("Handlee"),
                "DefaultText" => SfImageEditorResources.GetLocalizedString("DefaultText"),
                "KaushanScript" => SfImageEditorResources.GetLocalizedString("KaushanScript"),
                "PinyonScript" => SfImageEditorResources.GetLocalizedString("PinyonScript"),
                "Bold" => SfImageEditorResources.GetLocalizedString("Bold"),
                "Italic" => SfImageEditorResources.GetLocalizedString("Italic"),
                "Start" => SfImageEditorResources.GetLocalizedString("Start"),
                "Center" => SfImageEditorResources.GetLocalizedString("Center"),
                "End" => SfImageEditorResources.GetLocalizedString("End"),
                "TextBackground" => SfImageEditorResources.GetLocalizedString("Background"),
                "Polygon" => SfImageEditorResources.GetLocalizedString("Polygon"),
                "Polyline" => SfImageEditorResources.GetLocalizedString("Polyline"),
                _ => string.Empty
            };
        }

        /// <summary>
        /// Converts the <see cref="Microsoft.Maui.Controls.Brush"/> to <see cref="Color"/>.
        /// </summary>
        /// <param name="brush">The brush.</param>
        /// <returns>The color.</returns>
        internal static Color ToColor(this Microsoft.Maui.Controls.Brush brush)
        {
            // Converts the brush to a MAUI Graphics Paint first, so the Paint's own ToColor
            // produces the result.
            var value = (Paint)brush;
            return value.ToColor();
        }
        
        /// <summary>
        /// Adds the items to the toolbar.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="itemsList">The items list.</param>
        /// <param name="showTooltip">Indicates whether show tooltip or not</param>
        internal static void AddItemsToToolbar(string item, IList itemsList, bool showTooltip = true)
        {
            // The item string is a key for a named list of child item names. If no list exists for
            // the key, nothing is added.
            var list = GetToolbarNameList(item);
            if (list is null)
            {
                return;
            }

            // itemsList is a non-generic IList so that both List<ImageEditorToolbarItem> and
            // List<IImageEditorToolbarItem> can be passed. A typed List throws if the added item
            // does not match its element type.
            foreach (var value in list)
            {
                // The caller's showTooltip is the starting value. The Separator check below can
                // override it.
                var toolItem = new ImageEditorToolbarItem() { Name = value, ShowTooltip = showTooltip};
                // These five names are created disabled. ChangeToolbarIconState changes an item's
                // enabled state later through its view.
                if (value is "Undo" or "Redo" or "Reset" or "Separator" or "ZoomOut")
                {
                    toolItem.IsEnabled = false;
                }

                // A separator also gets no tooltip, so it ends up both disabled and tooltip-free
                // whatever showTooltip was.
                if (value == "Separator")
                {
                    toolItem.ShowTooltip = false;
                }

                // SaveEdit is added to the list but hidden, so it keeps its place in the list
                // while not being shown.
                if (value == "SaveEdit")
                {
                    toolItem.IsVisible = false;
                }

                // Crop ratio and crop shape items get their raw key as Text, for example "16:9".
                // Their localized labels are looked up separately through GetLocalizedText.
                if (value is "3:1" or "3:2" or "4:3" or "5:4" or "7:5" or "16:9" or "custom" or "original" or "circle" or "ellipse" or "square")
                {
                    toolItem.Text = value;
                }
                
                itemsList.Add(toolItem);
            }
        }

        /// <summary>
        /// Sets the intances to toolbar enum itemss.
        /// </summary>
        /// <param name="toolbarSettings">The toolbar settings.</param>
        /// <param name="toolbarItems">The toolbar items.</param>
        internal static void SetToolbarEnumItems(ImageEditorToolbarSettings toolbarSettings, List<ImageEditorToolbar> toolbarItems)
        {
            // Crop visibility is only adjusted when CropTypes is not exactly the full combination
            // of all six flags. With every flag set, all crop items stay as they were created.
            if (toolbarSettings.CropTypes != (ImageCropType.Free | ImageCropType.Original | ImageCropType.Square | ImageCropType.Ratio | ImageCropType.Circle | ImageCropType.Ellipse))
            {
                // The Crop item is looked up by name. If it is missing, the crop setting is
                // ignored.
                var cropItem = GetImageEditorToolbar(toolbarItems, "Crop");
                if (cropItem is not null)
                {
                    SetCropToolbarItemVisbility(cropItem, toolbarSettings.CropTypes);
                }
            }

            // The same rule applies to shapes: only a Shapes value other than all ten flags
            // combined narrows the visible shape items.
            if (toolbarSettings.Shapes != (AnnotationShape.Rectangle | AnnotationShape.Circle | AnnotationShape.Line | AnnotationShape.Arrow
                | AnnotationShape.DoubleArrow | AnnotationShape.Dotted | AnnotationShape.DottedArrow | AnnotationShape.DottedDoubleArrow | AnnotationShape.Polygon | AnnotationShape.Polyline))
            {
                var shapeItem = GetImageEditorToolbar(toolbarItems, "Shape");
                if (shapeItem is not null)
                {
                    SetShapeToolbarItemVisbility(shapeItem, toolbarSettings.Shapes);
                }
            }

            // Effects are narrowed only when EffectTypes differs from all eight effect flags
            // combined. An Effects item that cannot be found is skipped.
            if (toolbarSettings.EffectTypes != (ImageEffect.Brightness | ImageEffect.Blur | ImageEffect.Saturation | ImageEffect.Hue | ImageEffect.Opacity | ImageEffect.Sharpen | ImageEffect.Exposure | ImageEffect.Contrast))
            {
                var effectsItem = GetImageEditorToolbar(toolbarItems, "Effects");
                if (effectsItem is not null)
                {
                    SetEffectsToolbarItemVisbility(effectsItem, toolbarSettings.EffectTypes);
                }
            }
        }

        /// <summary>
        /// Creates the color palettes.
        /// </summary>
        /// <param name="toolbarSettings">The toolbar settings.</param>
        /// <param name="toolbarItems">The toolbar items.</param>
        internal static void CreateColorPalettes(ImageEditorToolbarSettings toolbarSettings, List<ImageEditorToolbar> toolbarItems)
        {
            // Each call pairs a color item with its opacity item: shape stroke, pen stroke, text
            // color and text background.
            CreateColorPaletteItems(toolbarSettings, toolbarItems, "ShapeStrokeColor", "ShapeStrokeOpacity");
            CreateColorPaletteItems(toolbarSettings, toolbarItems, "PenStrokeColor", "PenStrokeOpacity");
            CreateColorPaletteItems(toolbarSettings, toolbarItems, "TextColor", "TextColorOpacity");
            CreateColorPaletteItems(toolbarSettings, toolbarItems, "TextBackground", "TextBackgroundOpacity");
        }
        
        /// <summary>
        /// Gets the toolbar layout.
        /// </summary>
        /// <param name="toolbarItems">The toolbar items.</param>
        /// <param name="item">The item.</param>
        /// <returns>The toolbar layout</returns>
        internal static IToolbarLayoutActions? GetToolbarLayout(List<ImageEditorToolbar> toolbarItems, string item)
        {
            // Toolbars are searched in list order, and the first layout that contains the item
            // wins. InitializeToolbarItems puts the header before the footer.
            foreach (ImageEditorToolbar imageEditorToolbar in toolbarItems)
            {
                // Toolbars whose view is null or does not implement IToolbarLayoutActions are
                // skipped, because only those views can report their contents.
                if (imageEditorToolbar.ToolbarView != null && imageEditorToolbar.ToolbarView is IToolbarLayoutActions toolbarLayout && toolbarLayout.ContainsToolbarItem(item))
                {
                    return toolbarLayout;
                }
            }

            // Returns null when no laid-out toolbar holds the item, including when the list is
            // empty.
            return null;
        }

        /// <summary>
        /// Gets the image size.
        /// </summary>
        /// <param name="toolbarItems">The toolbar items.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The  height.</param>
        /// <returns>The page area.</returns>
        internal static Rect GetImageSize(List<ImageEditorToolbar> toolbarItems, double width, double height)
        {
            // The image area starts as the whole available size. Each toolbar cuts its length out
            // of it.
            double startX = 0, startY = 0, finalHeight = height, finalWidth = width;
            foreach (ImageEditorToolbar imageEditorToolbar in toolbarItems)
            {
                // Toolbars without a layout view take up no space, so the image keeps that room.
                if (imageEditorToolbar.ToolbarView == null || imageEditorToolbar.ToolbarView is not IToolbarLayoutActions toolbarLayout)
                {
                    continue;
                }

                // A toolbar at the Start pushes the image's origin past it: right for a vertical
                // toolbar, down for a horizontal one. A toolbar at the End only reduces the size.
                double length = toolbarLayout.GetToolbarSize();
                if (imageEditorToolbar.Position == ToolbarPosition.Start)
                {
                    if (imageEditorToolbar.Orientation == ToolbarOrientation.Vertical)
                    {
                        startX += length;
                    }
                    else
                    {
                        startY += length;
                    }
                }

                // Every horizontal toolbar, at either position, reduces the height, and every
                // vertical one reduces the width. With a 400x600 area, a 50-point horizontal
                // header and a 60-point horizontal footer, the result is (0, 50, 400, 490).
                if (imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
                {
                    finalHeight -= length;
                }
                else
                {
                    finalWidth -= length;
                }
            }

            // The size is clamped to zero so that toolbars larger than the area never give a
            // negative image size.
            finalWidth = Math.Max(0, finalWidth);
            finalHeight = Math.Max(0, finalHeight);
            return new Rect(startX, startY, finalWidth, finalHeight);
        }

        /// <summary>
        /// Arranges the toolbar.
        /// </summary>
        /// <param name="toolbarItemView">The toolbar item view.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="startX">The start X.</param>
        /// <param name="startY">The star ty.</param>
        /// <param name="imageSize">The image size.</param>
        /// <param name="toolbarLayout">The toolbar layout</param>
        /// <param name="previousToolbarLayout">The previous toolbar layout</param>
        internal static void ArrangeToolbar(IView toolbarItemView, double width, double height, ref double startX, ref double startY, Rect imageSize, IToolbarLayoutActions toolbarLayout, IToolbarLayoutActions? previousToolbarLayout)
        {
            // startX and startY are passed by reference and build up across calls. The caller must
            // arrange toolbars one after another with the same variables, so that each toolbar
            // starts where the previous one ended.
            double finalX, finalY, finalWidth, finalHeight;
            ImageEditorToolbar imageEditorToolbar = toolbarLayout.GetImageEditorToolbar();
            // The toolbar's reported size moves the running offsets forward. The view's
            // DesiredSize sets its actual extent across that axis, and the two can differ.
            double toolbarSize = toolbarLayout.GetToolbarSize();
            // Only the previous toolbar's orientation and position are used, to decide whether an
            // End toolbar starts from the outer edge.
            ImageEditorToolbar? previousImageEditorToolbar = previousToolbarLayout != null ? previousToolbarLayout.GetImageEditorToolbar() : null;
            Size desiredSize = toolbarItemView.DesiredSize;

            if (imageEditorToolbar.Position == ToolbarPosition.Start)
            {
                // A Start toolbar is placed at the current offsets. A horizontal one then moves
                // startY down, and a vertical one moves startX right.
                finalX = startX;
                finalY = startY;
                if (imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
                {
                    startY += toolbarSize;
                    // A horizontal Start toolbar fills the width that earlier vertical Start
                    // toolbars left over, so it does not overlap them.
                    finalWidth = width - startX;
                    finalHeight = desiredSize.Height;
                }
                else
                {
                    startX += toolbarSize;
                    finalWidth = desiredSize.Width;
                    finalHeight = height - startY;
                }
            }
            else
            {
                if (imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
                {
                    // If the previous toolbar was a vertical End toolbar, this horizontal End
                    // toolbar starts at X = 0 and spans from the left edge. Otherwise it starts
                    // after the current X offset.
                    if (previousImageEditorToolbar is not null && previousImageEditorToolbar.Orientation != ToolbarOrientation.Horizontal && previousImageEditorToolbar.Position == ToolbarPosition.End)
                    {
                        finalX = 0;
                    }
                    else
                    {
                        finalX = startX;
                    }

                    // The Y position is chosen so the view's bottom edge lands at imageSize.Height
                    // + startY + toolbarSize. For an image height of 490, startY 50 and
                    // toolbarSize 60, a 60-point view goes at Y 540. A 100-point view goes at Y
                    // 500, so its extra 40 points rise over the image area instead of running past
                    // the bottom.
                    finalY = imageSize.Height + startY - (desiredSize.Height - toolbarSize);
                    // Moving startY forward after placing this toolbar means a second horizontal
                    // End toolbar is placed below this one.
                    startY += toolbarSize;
                    finalWidth = width - startX;
                    finalHeight = desiredSize.Height;
                }
                else
                {
                    // This mirrors the horizontal case: after a horizontal End toolbar, a vertical
                    // End toolbar starts at Y = 0.
                    if (previousImageEditorToolbar is not null && previousImageEditorToolbar.Orientation != ToolbarOrientation.Vertical && previousImageEditorToolbar.Position == ToolbarPosition.End)
                    {
                        finalY = 0;
                    }
                    else
                    {
                        finalY = startY;
                    }

                    // The X position is chosen so the view's right edge lands at imageSize.Width +
                    // startX + toolbarSize. A view wider than toolbarSize extends left over the
                    // image.
                    finalX = imageSize.Width + startX - (desiredSize.Width - toolbarSize);
                    startX += toolbarSize;
                    finalWidth = desiredSize.Width;
                    finalHeight = height - startY;
                }
            }

            // The arranged rect uses the view's desired size across the toolbar and the remaining
            // width or height along it.
            toolbarItemView.Arrange(new Rect(finalX, finalY, finalWidth, finalHeight));
        }

        /// <summary>
        /// Gets the toolbar alignment.
        /// </summary>
        /// <param name="alignment">The alignment.</param>
        /// <returns>The alignment of the toolbar item.</returns>
        internal static ToolbarItemAlignment GetToolbarAlignment(ToolbarGroupItemAlignment alignment)
        {
            // Maps the editor's group alignment to the toolbar control's alignment. Any value
            // other than Start or End becomes Center.
            return alignment switch
            {
                ToolbarGroupItemAlignment.Start => ToolbarItemAlignment.Start,
                ToolbarGroupItemAlignment.End => ToolbarItemAlignment.End,
                _ => ToolbarItemAlignment.Center
            };
        }

        /// <summary>
        /// Gets the toolbar orientation.
        /// </summary>
        /// <param name="orientation">The orientation.</param>
        /// <returns>The orientation of the toolbar.</returns>
        internal static Syncfusion.Maui.Toolbar.ToolbarOrientation GetToolbarItemsOrientation(ToolbarOrientation orientation)
        {
            // Converts between the editor's orientation enum and the toolbar control's own enum of
            // the same name. Unknown values fall back to Horizontal.
            return orientation switch
            {
                ToolbarOrientation.Horizontal => Syncfusion.Maui.Toolbar.ToolbarOrientation.Horizontal,
                ToolbarOrientation.Vertical => Syncfusion.Maui.Toolbar.ToolbarOrientation.Vertical,
                _ => Syncfusion.Maui.Toolbar.ToolbarOrientation.Horizontal
            };
        }

        /// <summary>
        /// Gets the crop type.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The image crop type.</returns>
        internal static ImageCropType GetCropType(string item)
        {
            // Only the crop shape keys and "original" have their own crop type. "custom", the
            // ratio keys such as "4:3", and any other string all return Free.
            return item switch
            {
                "custom" => ImageCropType.Free,
                "original" => ImageCropType.Original,
                "ellipse" => ImageCropType.Ellipse,
                "circle" => ImageCropType.Circle,
                "square" => ImageCropType.Square,
                _ => ImageCropType.Free
            };
        }
        
        /// <summary>
        /// Initialize the toolbar items
        /// </summary>
        /// <returns>The toolbar items</returns>
        internal static List<ImageEditorToolbar> InitializeToolbarItems()
        {
            // The header comes first and the footer second. GetToolbarLayout searches in this
            // order.
            List<ImageEditorToolbar> items = new List<ImageEditorToolbar>()
            {
                CreateHeaderToolbar(),
                CreateFooterToolbar()
            };

            return items;
        }

        /// <summary>
        /// Create the header toolbar
        /// </summary>
        /// <returns>The image editor toolbar</returns>
        internal static ImageEditorToolbar CreateHeaderToolbar()
        {
            // The header holds two groups: the names listed under "Undo" aligned to the Start, and
            // the names under "Save" aligned to the End.
            ImageEditorToolbar toolbar = new ImageEditorToolbar();
            List<IImageEditorToolbarItem> toolbarItems = new List<IImageEditorToolbarItem>();

            var startGroup = new ImageEditorToolbarGroupItem();
            List<ImageEditorToolbarItem> undoItems = new List<ImageEditorToolbarItem>();
            // Items created here keep the defaults from AddItemsToToolbar, so Undo, Redo and Reset
            // start disabled and SaveEdit starts hidden if their names are in these lists.
            AddItemsToToolbar("Undo", undoItems);
            startGroup.Alignment = ToolbarGroupItemAlignment.Start;
            startGroup.Items = undoItems;

            var endGroup = new ImageEditorToolbarGroupItem();
            List<ImageEditorToolbarItem> saveItems = new List<ImageEditorToolbarItem>();
            AddItemsToToolbar("Save", saveItems);
            endGroup.Alignment = ToolbarGroupItemAlignment.End;
            endGroup.Items = saveItems;

            toolbarItems.Add(startGroup);
            toolbarItems.Add(endGroup);
            toolbar.ToolbarItems = toolbarItems;
            // Position Start puts the header in the branch that GetImageSize and ArrangeToolbar
            // use to move the image origin.
            toolbar.Position = ToolbarPosition.Start;
            toolbar.Name = "Header";

            return toolbar;
        }

        /// <summary>
        /// Create the footer toolbar
        /// </summary>
        /// <returns>The image editor toolbar</returns>
        internal static ImageEditorToolbar CreateFooterToolbar()
        {
            ImageEditorToolbar toolbar = new ImageEditorToolbar();
            List<IImageEditorToolbarItem> toolbarItems = new List<IImageEditorToolbarItem>();
            // The list is assigned before CreateFooterSubToolbars fills it with one item per
            // footer name.
            toolbar.ToolbarItems = toolbarItems;
            // Position End means the footer only reduces the image size and is placed after it by
            // ArrangeToolbar.
            toolbar.Position = ToolbarPosition.End;
            CreateFooterSubToolbars(toolbarItems);
            toolbar.Name = "Footer";
            return toolbar;
        }

        /// <summary>
        /// Create the footer subtoolbars
        /// </summary>
        /// <param name="toolbarItems">The toolbar items</param>
        internal static void CreateFooterSubToolbars(List<IImageEditorToolbarItem> toolbarItems)
        {
            // If no "Footer" name list exists, the footer toolbar stays empty.
            var footerList = GetToolbarNameList("Footer");
            if (footerList is null)
            {
                return;
            }

            foreach (var value in footerList)
            {
                // Footer items use the default tooltip setting. Only the five names in the switch
                // get sub-toolbars; any other footer name is added as a plain item.
                var toolItem = new ImageEditorToolbarItem() { Name = value };
                toolbarItems.Add(toolItem);
                switch(value)
                {
                    case "Crop":
                        CreateCropToolbar(toolItem);
                        break;
                    case "Shape":
                        CreateShapeToolbar(toolItem);
                        break;
                    case "Text":
                        CreateTextToolbar(toolItem);
                        break;
                    case "Pen":
                        CreatePenToolbar(toolItem);
                        break;
                    case "Effects":
                        CreateEffectsToolbar(toolItem);
                        break;
                }
            }
        }

        /// <summary>
        /// Create the CroptToolbar
        /// </summary>
        /// <param name="toolbarItem">The parent toolbar item</param>
        internal static void CreateCropToolbar(ImageEditorToolbarItem toolbarItem)
        {
            // The crop item gets two sub-toolbars: the crop options first and the transform items
            // second. The crop options are created without tooltips.
            var transformToolbar = new ImageEditorToolbar();
            var transformItems = new List<IImageEditorToolbarItem>();
            AddItemsToToolbar("Transform", transformItems);
            transformToolbar.ToolbarItems = transformItems;
            var cropToolbar = new ImageEditorToolbar();
            var cropItems = new List<IImageEditorToolbarItem>();
            AddItemsToToolbar("Crop", cropItems, false);
            cropToolbar.ToolbarItems = cropItems;
            var toolbarItems = new List<ImageEditorToolbar>() { cropToolbar, transformToolbar};
            toolbarItem.SubToolbars = toolbarItems;
        }

        /// <summary>
        /// Create the shapeToolbar
        /// </summary>
        /// <param name="toolbarItem">The parent toolbar item</param>
        internal static void CreateShapeToolbar(ImageEditorToolbarItem toolbarItem)
        {
            // Builds a three-level tree: shape choices, a property toolbar shown for any chosen
            // shape, and slider or color toolbars under some properties. The property lookups
            // below use names that must be in the "ShapeProperty" and "ShapeStrokeColor" name
            // lists.
            var shapeToolbar = new ImageEditorToolbar();
            // SubToolbarOverlay is turned off for the shape item and for each property item below
            // that opens its own sub-toolbar.
            toolbarItem.SubToolbarOverlay = false;
            var shapeItems = new List<IImageEditorToolbarItem>();
            // Shape choice items are created without tooltips.
            AddItemsToToolbar("Shape", shapeItems, false);
            shapeToolbar.ToolbarItems = shapeItems;
            var toolbarItems = new List<ImageEditorToolbar>() { shapeToolbar };
            toolbarItem.SubToolbars = toolbarItems;

            var shapePropertyToolbar = new ImageEditorToolbar();
            var shapePropertyItems = new List<IImageEditorToolbarItem>();
            AddItemsToToolbar("ShapeProperty", shapePropertyItems);
            shapePropertyToolbar.ToolbarItems = shapePropertyItems;
            var shapePropertyToolbarItems = new List<ImageEditorToolbar>() { shapePropertyToolbar };
            // Every shape item gets the same list holding one property toolbar instance, so all
            // shapes share a single property toolbar.
            foreach (var subToolbarItem in shapeToolbar.ToolbarItems.OfType<ImageEditorToolbarItem>())
            {
                subToolbarItem.SubToolbars = shapePropertyToolbarItems;
            }

            // If "ShapeStrokeThickness" is not in the property list, no thickness slider is
            // attached.
            var shapePropertyItem = shapePropertyToolbar.ToolbarItems.FirstOrDefault(i => i.Name == "ShapeStrokeThickness") as ImageEditorToolbarItem;
            if (shapePropertyItem is not null)
            {
                shapePropertyItem.SubToolbarOverlay = false;
                var shapePropertyToolbarItem = new ImageEditorToolbar();
                // The thickness sub-toolbar holds one slider item with its tooltip turned off.
                var shapePropertyToolbarItems1 = new List<IImageEditorToolbarItem>() { new ImageEditorToolbarItem() { Name = "ShapeStrokeThicknessSlider", ShowTooltip = false } };
                shapePropertyToolbarItem.ToolbarItems = shapePropertyToolbarItems1;
                var toolbarItems1 = new List<ImageEditorToolbar>() { shapePropertyToolbarItem };
                shapePropertyItem.SubToolbars = toolbarItems1;
            }

            // The stroke color item opens a toolbar built from the "ShapeStrokeColor" name list.
            // It is skipped if that item is missing.
            var shapeColorItem = shapePropertyToolbar.ToolbarItems.FirstOrDefault(i => i.Name == "ShapeStrokeColor") as ImageEditorToolbarItem;
            if (shapeColorItem is not null)
            {
                shapeColorItem.SubToolbarOverlay = false;
                var colorToolbar = new ImageEditorToolbar();
                var colorItems = new List<IImageEditorToolbarItem>();
                AddItemsToToolbar("ShapeStrokeColor", colorItems);
                colorToolbar.ToolbarItems = colorItems;
                var toolbarItems1 = new List<ImageEditorToolbar>() { colorToolbar };
                shapeColorItem.SubToolbars = toolbarItems1;
                // Inside the color toolbar, the opacity item, if present, gets its own sub-toolbar
                // holding only an opacity slider, which makes it the fourth level of the shape
                // tree.
                var colorOpacityItem = colorToolbar.ToolbarItems.FirstOrDefault(i => i.Name == "ShapeStrokeOpacity") as ImageEditorToolbarItem;
                if (colorOpacityItem is not null)
                {
                    colorOpacityItem.SubToolbarOverlay = false;
                    var colorOpacitySliderToolbar = new ImageEditorToolbar();
                    var colorOpacitySliderItems = new List<IImageEditorToolbarItem>() { new ImageEditorToolbarItem() { Name = "ShapeStrokeOpacitySlider", ShowTooltip = false } };
                    colorOpacitySliderToolbar.ToolbarItems = colorOpacitySliderItems;
                    var toolbarItems2 = new List<ImageEditorToolbar>() { colorOpacitySliderToolbar };
                    colorOpacityItem.SubToolbars = toolbarItems2;
                }
            }
        }
    }
}
