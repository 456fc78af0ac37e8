/*
 * Builds the image editor's toolbar area as a Grid of SfToolbar views and drives the editor from
 * taps on them. The constructor builds every view from the ImageEditorToolbar description. Three
 * maps tie the views back to that description: SfToolbar views, SfToolbarItem views, and the stack
 * layouts that split a toolbar at its separators. Sub toolbars are built on first use. Showing or
 * hiding one rebuilds the grid's rows or columns. Taps, touches and key presses all end in
 * HandleItemTapped. It does nothing until SetDependentInterfaces has supplied the editor actions
 * and the header layout. Dispose unhooks events, disconnects handlers and clears the maps.
 */
#nullable disable
namespace Syncfusion.Maui.ImageEditor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;
    using Syncfusion.Maui.Core;
    using Syncfusion.Maui.Graphics.Internals;
    using Syncfusion.Maui.Sliders;
    using Syncfusion.Maui.Toolbar;
    using FontAttributes = Microsoft.Maui.Controls.FontAttributes;
    using TextAlignment = Microsoft.Maui.TextAlignment;

    /// <summary>
    /// Represents a layout that contains the image editor toolbar controls.
    /// </summary>
    internal class ToolbarLayout : Grid, IToolbarLayoutActions, IHeaderToolbarActions
    {
        /// <summary>
        /// Contains the details of the toolbar.
        /// </summary>
        private ImageEditorToolbar imageEditorToolbar;

        /// <summary>
        /// Contains the toolbars present in the layout.
        /// </summary>
        private Dictionary<SfToolbar, ImageEditorToolbar> toolbars;

        /// <summary>
        /// Contains the toolbars and toolbar items present in the layout.
        /// </summary>
        private Dictionary<SfToolbarItem, ImageEditorToolbarItem> toolbarItemsDictionary;

        /// <summary>
        /// Contains the toolbars and toolbar items present in the layout.
        /// </summary>
        private Dictionary<SfToolbar, ToolbarCustomLayout> customLayouts;

        /// <summary>
        /// Provides access to the toolbar actions in the image editor.
        /// </summary>
        private IToolbarActions toolbarActions;

        /// <summary>
        /// Provides access to the header toolbar actions in the image editor.
        /// </summary>
        private IHeaderToolbarActions headerActions;

        /// <summary>
        /// Contains the selected toolbar items.
        /// </summary>
        private SfToolbarItem toolbarItem;

        /// <summary>
        /// Contains the currently selected effect.
        /// </summary>
        private ImageEffect selectedEffect;

        /// <summary>
        /// Contains the effect values of all the image effects.
        /// </summary>
        private Dictionary<ImageEffect, double> effectValue;

        /// <summary>
        /// Specifies whether the selected effect can be applied to the image.
        /// </summary>
        private bool canApplyEffect;

        /// <summary>
        /// Represents the currently selected shape.
        /// </summary>
        private IAnnotationView selectedShape;

        /// <summary>
        /// Represents the annotation settings of the currently selected shape.
        /// </summary>
        private ImageEditorAnnotationSettings selectedAnnotationSettings;

        /// <summary>
        /// Provides access to the image editor.
        /// </summary>
        private IImageEditor imageEditorInfo;

        /// <summary>
        /// Contains details of the toolbar item which is currently hovered.
        /// </summary>
        private IconToolBarItem hoveredToolbarItem;

        /// <summary>
        /// Contains details of the toolbar item which has the ripple effect.
        /// </summary>
        private IconToolBarItem rippleAppliedItem;

        /// <summary>
        /// Contains the details of the selected toolbar item when navigating through the keyboard.
        /// </summary>
        private ImageEditorToolbarItem keyboardItem;

        /// <summary>
        /// Base toolbar spacing value.
        /// </summary>
        private double rowColumnSpacing;

        /// <summary>
        /// Specify whether the image editor has keyboard focus.
        /// </summary>
        private bool hasKeyboardFocus = true;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolbarLayout"/> class.
        /// </summary>
        /// <param name="imageEditor">Defines the current image editor instance.</param>
        /// <param name="toolbar">Defines the details of the toolbar.</param>
        internal ToolbarLayout(IImageEditor imageEditor, ImageEditorToolbar toolbar)
        {
            // Turns off safe-area insets so the toolbar grid lays out over its full bounds instead
            // of being inset by the platform.
            SafeAreaEdges = SafeAreaEdges.None;
            imageEditorInfo = imageEditor;
            imageEditorToolbar = toolbar;
            // All three maps must exist before CreateToolbars runs, because AddToolbarLayout,
            // CreateToolbarItem and CreateCustomToolbarLayout add to them while views are built.
            toolbars = new Dictionary<SfToolbar, ImageEditorToolbar>();
            toolbarItemsDictionary = new Dictionary<SfToolbarItem, ImageEditorToolbarItem>();
            customLayouts = new Dictionary<SfToolbar, ToolbarCustomLayout>();
            // The grid itself takes the Stroke brush, while each SfToolbar gets
            // ToolbarSettings.Background in AddToolbarLayout, so the Stroke colour shows only in
            // the small spacing set below between stacked toolbars.
            Background = imageEditorInfo.ToolbarSettings.Stroke;
            // Mirrors the editor's right-to-left setting so items and sub toolbars flow in reading
            // order.
            FlowDirection = imageEditorInfo.IsRTL ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            // Builds the main or group toolbars now; sub toolbars are created later, when their
            // parent item is first shown.
            CreateToolbars();
            // Fills the per-effect slider values with their neutral defaults before any effect
            // item can be tapped.
            LoadEffectValues();
            // The grid follows the description's IsVisible; an invisible toolbar still builds all
            // of its views.
            IsVisible = toolbar.IsVisible;

            // Horizontal toolbars stack their sub toolbars as rows, so the gap that matters is
            // RowSpacing; vertical toolbars stack them as columns and use ColumnSpacing.
            if (imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
            {
                VerticalOptions = LayoutOptions.Start;
                // A gap of 0.55 between stacked rows lets the Stroke background show as a thin
                // divider line.
                RowSpacing = 0.55d;
                // The gap is saved so GetToolbarSize can add it for every stacked toolbar when it
                // reports the total size.
                rowColumnSpacing = RowSpacing;
                // ColumnSpacing -1 applies between the side-by-side group toolbars that
                // CreateGroupToolbarItems places in columns.
                ColumnSpacing = -1d;
            }
            else
            {
                // The vertical case mirrors the horizontal one: the sub toolbars sit in columns
                // 0.55 apart, and group toolbars sit in rows.
                HorizontalOptions = LayoutOptions.Start;
                ColumnSpacing = 0.55;
                rowColumnSpacing = ColumnSpacing;
                RowSpacing = -2;
            }
        }

        #endregion

        #region IHeaderToolbarActions implementation

        /// <summary>
        /// Show and hide the header toolbar.
        /// </summary>
        /// <param name="visible">Defines whether to enable or disable the toolbars.</param>
        void IHeaderToolbarActions.ShowTickView(bool visible)
        {
            // On the header layout, true hides every item and leaves only SaveEdit; false restores
            // each item to the visibility its description allows.
            SetHeaderIconsVisibility(visible);
        }

        /// <summary>
        /// Enables or disables the undo and redo operations.
        /// </summary>
        /// <param name="isEnable">Defines whether to enable or disable the undo and redo operations.</param>
        /// <param name="itemName">Defines the name of the item.</param>
        void IHeaderToolbarActions.EnableUndoRedo(bool isEnable, string itemName)
        {
            // An unknown name gives a null item; GetImageToolbarItem then returns null, so no
            // description's IsEnabled is changed.
            var toolBarItem = GetToolbarItem(itemName);
            SetToolbarItemEnableState(toolBarItem, isEnable);
        }

        /// <summary>
        /// Enables or disables the reset operation.
        /// </summary>
        /// <param name="isEnable">Defines whether to enable or disable the toolbars.</param>
        void IHeaderToolbarActions.EnableReset(bool isEnable)
        {
            // Looks the Reset item up by its fixed name in this layout's item map only.
            var toolBarItem = GetToolbarItem("Reset");
            SetToolbarItemEnableState(toolBarItem, isEnable);
        }

        /// <summary>
        /// Enables or disables zoom operations.
        /// </summary>
        void IHeaderToolbarActions.EnableDisableZoomIcons()
        {
            // toolbarActions is null until SetDependentInterfaces runs, so zoom state cannot be
            // read before then.
            if (toolbarActions == null)
            {
                return;
            }

            // Both icons are judged from the live zoom level, not from the tap that changed it, so
            // this also stays right after pinch zooming.
            var zoomLevel = toolbarActions.GetCurrentZoomLevel();
            var zoomOut = GetToolbarItem("ZoomOut");
            var zoomIn = GetToolbarItem("ZoomIn");

            // A layout that lacks either zoom item leaves both untouched.
            if (zoomOut == null || zoomIn == null)
            {
                return;
            }

            // ZoomOut works only above level 1 and ZoomIn only below MaximumZoomLevel. With a
            // maximum of 5, level 1 disables ZoomOut and level 5 disables ZoomIn.
            SetToolbarItemEnableState(zoomOut, zoomLevel > 1);
            SetToolbarItemEnableState(zoomIn, zoomLevel < this.imageEditorInfo.MaximumZoomLevel);

            // Zooming past the editor's configured ZoomLevel counts as a change that Reset can
            // undo. For example, a configured level of 1 and a current level of 1.5 enable Reset
            // even with an empty undo stack.
            if (zoomLevel > this.imageEditorInfo.ZoomLevel)
            {
                (this as IHeaderToolbarActions).EnableReset(true);
            }
            else
            {
                // At or below the configured zoom, Reset is available only if there is something
                // on the undo stack.
                bool canApply = toolbarActions.GetUndoStackStatus();
                (this as IHeaderToolbarActions).EnableReset(canApply);
            }
        }
        #endregion

        #region IToolbarLayoutActions implementation

        /// <summary>
        /// Enables or disables the reset operation.
        /// </summary>
        /// <param name="isEnable">Defines whether to enable or disable the toolbars.</param>
        void IToolbarLayoutActions.EnableReset(bool isEnable)
        {
            // Sends the request to whichever layout actually holds the Reset item: this one if it
            // has it, otherwise the header layout, if one was supplied.
            if (((IToolbarLayoutActions)this).ContainsToolbarItem("Reset"))
            {
                (this as IHeaderToolbarActions).EnableReset(isEnable);
            }
            else
            {
                headerActions?.EnableReset(isEnable);
            }
        }

        /// <summary>
        /// Enables or disables the undo and redo operations.
        /// </summary>
        /// <param name="isEnable">Defines whether to enable or disable the toolbars.</param>
        /// <param name="itemName">Defines the name of the item.</param>
        void IToolbarLayoutActions.EnableUndoRedo(bool isEnable, string itemName)
        {
            // Undo and Redo are routed the same way as Reset, by asking whether this layout owns
            // an item of that name.
            if (((IToolbarLayoutActions)this).ContainsToolbarItem(itemName))
            {
                (this as IHeaderToolbarActions).EnableUndoRedo(isEnable, itemName);
            }
            else
            {
                headerActions?.EnableUndoRedo(isEnable, itemName);
            }
        }

        /// <summary>
        /// Get the size of the toolbar.
        /// </summary>
        /// <returns>Returns the size of the toolbar.</returns>
        double IToolbarLayoutActions.GetToolbarSize()
        {
            // The Crop sub toolbar is the only one whose height is added to the reported size, and
            // only while it is visible.
            var cropToolbar = GetToolbar("Crop");
            if (cropToolbar != null && cropToolbar.IsVisible)
            {
                // With a null SfToolbarItem, GetImageToolbarItem falls back to a name lookup, here
                // the "Crop" item.
                var item = GetImageToolbarItem(null, "Crop");

                if (item != null && item.SubToolbars != null)
                {
                    double value = 0.0;
                    // Adds up the sizes of every Crop sub toolbar, each including the saved row or
                    // column gap.
                    foreach (var toolbar in item.SubToolbars)
                    {
                        value += ToolbarHelper.GetToolbarSize(toolbar, false, false, rowColumnSpacing);
                    }

                    // With SubToolbarOverlay the sub toolbars replace the main toolbar, so only
                    // their sum counts; otherwise the main toolbar's size is added. For example, a
                    // main toolbar of 50 and two sub toolbars of 40 give 80 with overlay and 130
                    // without.
                    return item.SubToolbarOverlay ? value : ToolbarHelper.GetToolbarSize(imageEditorToolbar, false, false, rowColumnSpacing) + value;
                }
            }

            // Used when no Crop sub toolbar is showing: just the main toolbar's size.
            return ToolbarHelper.GetToolbarSize(imageEditorToolbar, false, false, rowColumnSpacing);
        }

        /// <summary>
        /// Handle the save edit operations.
        /// </summary>
        /// <param name="action">Define the toolbar actions.</param>
        void IToolbarLayoutActions.SaveEditActions(ToolbarAction? action)
        {
            // Clear the unsaved edit flags.
            if (toolbarActions != null)
            {
                // The edit has been committed, so neither drawn annotations nor other edits are
                // treated as pending when the editor closes.
                toolbarActions.HasUnsavedDrawnAnnotations = false;
                toolbarActions.HasUnsavedEdits = false;
            }

            // Stops later slider changes from being applied as an image effect until another
            // effect item is tapped.
            canApplyEffect = false;
            headerActions?.ShowTickView(false);
            // Clears the highlighted icon, because the action it belonged to has ended.
            ResetSelectedToolbarItem();

            // Flip and Rotate return to the main toolbar after saving; other actions keep their
            // current sub toolbar on screen.
            if (action == ToolbarAction.Flip || action == ToolbarAction.Rotate)
            {
                SetMainToolbarVisibility();
            }
        }

        /// <summary>
        /// Handles the reset operation.
        /// </summary>
        void IToolbarLayoutActions.Reset()
        {
            // Brings back the main toolbar and hides every other toolbar, which also clears the
            // grid definitions through ResetLayout.
            SetMainToolbarVisibility();
            headerActions?.ShowTickView(false);
            selectedEffect = ImageEffect.None;
            canApplyEffect = false;
            // Effect values go back to their defaults (Opacity 1, the rest 0), so a slider
            // reopened after Reset starts from neutral.
            LoadEffectValues();
            ResetSelectedToolbarItem();
            // Hover, tooltip and ripple state refer to items that may now be hidden, so they are
            // dropped.
            RemoveHover();
            RemoveRippleEffect();
        }

        /// <summary>
        /// Handles the cancel edit operations.
        /// </summary>
        /// <param name="action">Define the toolbar actions.</param>
        void IToolbarLayoutActions.CancelEditActions(ToolbarAction? action)
        {
            // Flip and Rotate act at once and leave no pending state, so cancelling them changes
            // nothing in the toolbar.
            if (action == ToolbarAction.Flip || action == ToolbarAction.Rotate)
            {
                return;
            }

            headerActions?.ShowTickView(false);
            ResetSelectedToolbarItem();
            // Drops the editor's annotation selection along with the toolbar selection.
            toolbarActions?.ClearSelection();
        }

        /// <summary>
        /// Checks whether the given named toolbar item present in the image editor toolbar.
        /// </summary>
        /// <param name="name">Defines the toolbar item name.</param>
        /// <returns>Returns whether the given named toolbar item present in the image editor toolbar.</returns>
        bool IToolbarLayoutActions.ContainsToolbarItem(string name)
        {
            // Matches the Name of the SfToolbarItem views this layout built; a null map yields
            // false.
            return toolbarItemsDictionary?.Keys.Any(i => i.Name == name) ?? false;
        }

        /// <summary>
        /// Updates the currently selected annotation.
        /// </summary>
        /// <param name="annotationView">Define the currently selected annotation.</param>
        /// <param name="settings">Define the annotation settings of the selected annotation.</param>
        void IToolbarLayoutActions.UpdateSelectedAnnotation(IAnnotationView annotationView, ImageEditorAnnotationSettings settings)
        {
            // Must run before the fields are replaced, because it uses the previous shape and
            // settings to choose which toolbar to clear.
            ResetAnnotationSelection();
            selectedShape = annotationView;
            selectedAnnotationSettings = settings;

            // Any icon left selected from before the new selection is cleared first.
            ResetSelectedToolbarItem();
            // Null settings means no annotation is selected any more: the text colour indicators
            // are cleared and the main toolbar comes back.
            if (settings == null)
            {
                headerActions?.ShowTickView(false);
                SetTextIconRectColor("TextColor");
                SetTextIconRectColor("TextBackground");
                SetMainToolbarVisibility();
            }
            else
            {
                // Set the flag to save the image when the closing the editor.
                if (toolbarActions != null)
                {
                    // Selecting an annotation counts as an edit, so closing the editor saves the
                    // image.
                    toolbarActions.HasUnsavedEdits = true;
                }

                // The header switches to its tick view, leaving only SaveEdit visible there.
                headerActions?.ShowTickView(true);
                // Every toolbar is hidden and the grid reset, so only the panels for the selected
                // annotation type show below.
                HideAllToolbar();
                if (settings is ImageEditorShapeSettings shapeSettings)
                {
                    // Pen strokes have their own toolbar; every other shape shows the sub toolbars
                    // of the item named after its shape.
                    if (annotationView != null && annotationView.AnnotationShape != AnnotationShape.Pen)
                    {
                        // The enum name, for example "Rectangle", is used as the item name, so a
                        // custom item with a different name is not found and no sub toolbar opens.
                        var currentToolbarItem = GetToolbarItem(annotationView.AnnotationShape.ToString());
                        if (currentToolbarItem != null)
                        {
                            ShowToolbar(currentToolbarItem);
                        }

                        // Syncs the fill/stroke icons and the selected colour swatch with the
                        // shape's own settings.
                        ChangeFillRectSelection(shapeSettings.IsFilled, shapeSettings.Color);
                        ChangeFillRectColor(shapeSettings.Color);

                        // Only Rectangle, Circle and Polygon show the fill choices; other shapes
                        // hide them.
                        ShowFilledToolbar();
                    }
                    else
                    {
                        // Shows a toolbar named "Pen" if one exists; otherwise it opens the sub
                        // toolbars of the "Pen" item.
                        SetToolbarVisibility("Pen");
                        ChangeStrokeColor(shapeSettings.Color, "PenStrokeColor");
                    }
                }
                else if (settings is ImageEditorTextSettings textSettings)
                {
                    SetToolbarVisibility("Text");
                    // The text panels are synced in turn: font family, alignment, bold/italic,
                    // then both colour indicators.
                    this.FontFamilySelection(textSettings.TextStyle.FontFamily);
                    // TextAlignment's enum names Start, Center and End are also the item names in
                    // the alignment toolbar.
                    this.SetTextAlignmentSelection(textSettings.TextAlignment.ToString());
                    this.FontAttributesSelection(textSettings.TextStyle.FontAttributes);
                    ChangeStrokeColor(textSettings.TextStyle.TextColor, "TextColor");
                    // The text background is a Brush, so it is turned into a Color before swatches
                    // can be compared.
                    ChangeStrokeColor(ImageHelper.BrushToColorConverter(textSettings.Background), "TextBackground");
                    // Delete is enabled only while a text annotation is selected; tapping the Text
                    // item disables it again.
                    EnableDeleteButton(true);
                }
            }
        }

        /// <summary>
        /// Sets the dependent interfaces to this layout.
        /// </summary>
        /// <param name="toolbarActions">Defines the instance of IToolbarActions.</param>
        /// <param name="headerActions">Defines the instance of IHeaderToolbarActions.</param>
        void IToolbarLayoutActions.SetDependentInterfaces(IToolbarActions toolbarActions, IHeaderToolbarActions headerActions)
        {
            // Until this runs, HandleItemTapped and every action handler return at once, and
            // cross-layout routing only reaches this layout.
            this.toolbarActions = toolbarActions;
            this.headerActions = headerActions;
        }

        /// <summary>
        /// Gets the image toolbar item detail.
        /// </summary>
        /// <returns>Returns the toolbar item detail.</returns>
        ImageEditorToolbar IToolbarLayoutActions.GetImageEditorToolbar()
        {
            // Returns the description this layout was built from, not a copy.
            return imageEditorToolbar;
        }

        /// <summary>
        /// Enables or disables zoom operations.
        /// </summary>
        void IToolbarLayoutActions.EnableDisableHeaderZoomIcons()
        {
            // Zoom icons are refreshed in whichever layout holds them, this one or the header.
            if (((IToolbarLayoutActions)this).ContainsToolbarItem("ZoomIn") || ((IToolbarLayoutActions)this).ContainsToolbarItem("ZoomOut"))
            {
                ((IHeaderToolbarActions)this).EnableDisableZoomIcons();
            }
            else
            {
                headerActions?.EnableDisableZoomIcons();
            }
        }

        /// <summary>
        /// Sets and removes focus to the toolbar.
        /// </summary>
        /// <param name="hasFocus">To determine whether has the focus.</param>
        void IToolbarLayoutActions.SetKeyboardFocus(bool hasFocus)
        {
            // Changing focus always drops the highlighted item, so navigation starts again from
            // the first or last item.
            hasKeyboardFocus = hasFocus;
            ToolbarHelper.SetIconKeyboardState(keyboardItem, false);
            keyboardItem = null;
        }

        /// <summary>
        /// Handles enter key navigation.
        /// </summary>
        /// <returns>Return value of the current state.</returns>
        bool IToolbarLayoutActions.HandleEnter()
        {
            // While the text, item must not be entered.
            if (!hasKeyboardFocus || keyboardItem == null)
            {
                // Enter does nothing when the toolbar lacks keyboard focus or no item is
                // highlighted.
                return false;
            }

            // While a text annotation's editor has focus, Enter belongs to the text, not to the
            // toolbar.
            if (selectedShape is TextView textView && textView.Content.IsFocused)
            {
                return false;
            }

            // Finds the view for the highlighted description by searching the values; when none
            // matches, the default pair's Key is null.
            var item = toolbarItemsDictionary?.FirstOrDefault(i => i.Value == keyboardItem).Key;

            // Hidden or disabled items cannot be activated from the keyboard.
            if (item?.View == null || !item.View.IsVisible || !item.View.IsEnabled)
            {
                return false;
            }

            // The current selection is passed as the previous item, so the selection visuals
            // switch over exactly as for a tap.
            this.HandleItemTapped(item, this.toolbarItem);
            return true;
        }

        /// <summary>
        /// Reset the keyboard state.
        /// </summary>
        void IToolbarLayoutActions.ResetFocus()
        {
            hasKeyboardFocus = true;
            ToolbarHelper.SetIconKeyboardState(keyboardItem, false);
            keyboardItem = null;
        }

        /// <summary>
        /// Set navigation to next or previous toolbar item using keyboard.
        /// </summary>
        /// <param name="isReverse">To determine whether the navigation is backward.</param>
        /// <returns>Return the current keyboard selected state.</returns>
        bool IToolbarLayoutActions.SetKeyboardSelectedItem(bool isReverse)
        {
            // Once focus has left the toolbar, navigation returns false until ResetFocus,
            // SetKeyboardFocus or a tap restores it.
            if (!hasKeyboardFocus)
            {
                return false;
            }

            ImageEditorToolbarItem newItem = null;
            // Group layouts are walked group by group; other layouts are walked by their visible
            // toolbars in on-screen order.
            if (imageEditorToolbar.ToolbarItems.OfType<ImageEditorToolbarGroupItem>().Any())
            {
                newItem = this.GetKeyboardItemFromGroup(isReverse);
            }
            else
            {
                // The visible grid children are ordered for the toolbar's orientation and reversed
                // for backward navigation.
                var toolbars = GetVisibleToolbars(isReverse);
                if (keyboardItem != null)
                {
                    // Drops the highlight if the toolbar holding it has been hidden since, so the
                    // walk restarts at a visible toolbar.
                    CheckSelectedKeyboardItemState();
                }

                if (toolbars != null)
                {
                    // selectedItem is passed by ref, and GetFooterKeyboardItem nulls it once the
                    // current item is passed. If the highlight is the last item of toolbar A, the
                    // call for A returns null, and the call for B then returns B's first usable
                    // item.
                    var selectedItem = keyboardItem;
                    foreach (var footer in toolbars)
                    {
                        newItem = GetFooterKeyboardItem(footer, ref selectedItem, isReverse);
                        if (newItem != null)
                        {
                            break;
                        }
                    }
                }
            }

            // The old highlight is always cleared, whether or not a next item was found.
            ToolbarHelper.SetIconKeyboardState(keyboardItem, false);

            if (newItem != null)
            {
                keyboardItem = newItem;
                ToolbarHelper.SetIconKeyboardState(keyboardItem, true);
                return true;
            }
            else
            {
                // Past the last item, focus goes back to the editor and the toolbar stops taking
                // navigation until it is reset.
                imageEditorInfo.SetKeyboardFocus(true);
                hasKeyboardFocus = false;
                return false;
            }
        }

        /// <summary>
        /// Update the toolbar setting changes to the toolbar layout.
        /// </summary>
        /// <param name="propertyName">Defines the name of the property.</param>
        void IToolbarLayoutActions.UpdateToolbarSettingsChange(string propertyName)
        {
            // Applies one changed ToolbarSettings property to the views already built; a null or
            // empty name refreshes everything at the end.
            if (propertyName == "Background")
            {
                UpdateToolbarBackground();
            }
            else if (propertyName == "IconColor")
            {
                // Only enabled, non-swatch icons take the new IconColor; swatches keep their own
                // colour and disabled icons keep DisabledColor.
                foreach (var item in toolbarItemsDictionary)
                {
                    if (item.Key.View is IconToolBarItem toolBarItem)
                    {
                        if (!toolBarItem.IsColorIcon && toolBarItem.IsEnabled)
                        {
                            toolBarItem.IconColor = imageEditorInfo.ToolbarSettings.IconColor;
                            toolBarItem.InvalidateDrawable();
                        }
                    }
                }
            }
            else if (propertyName == "TextColor")
            {
                // Both labelled icons and sliders show text, so both take the new text colour.
                foreach (var item in toolbarItemsDictionary)
                {
                    if (item.Key.View is IconToolBarItem toolBarItem)
                    {
                        if (toolBarItem.TextStyle != null)
                        {
                            toolBarItem.TextStyle.TextColor = imageEditorInfo.ToolbarSettings.TextStyle.TextColor;
                            toolBarItem.InvalidateDrawable();
                        }
                    }
                    else if (item.Key.View is SliderToolBarItem sliderToolBarItem)
                    {
                        sliderToolBarItem.TextColor = imageEditorInfo.ToolbarSettings.TextStyle.TextColor;
                        sliderToolBarItem.InvalidateDrawable();
                    }
                }
            }
            else if (propertyName == "FontSize")
            {
                // Font size, attributes and family change only icons that have a text style;
                // icon-only items are skipped.
                foreach (var item in toolbarItemsDictionary)
                {
                    if (item.Key.View is IconToolBarItem toolBarItem)
                    {
                        if (toolBarItem.TextStyle != null)
                        {
                            toolBarItem.TextStyle.FontSize = imageEditorInfo.ToolbarSettings.TextStyle.FontSize;
                            toolBarItem.InvalidateDrawable();
                        }
                    }
                }
            }
            else if (propertyName == "FontAttributes")
            {
                foreach (var item in toolbarItemsDictionary)
                {
                    if (item.Key.View is IconToolBarItem toolBarItem)
                    {
                        if (toolBarItem.TextStyle != null)
                        {
                            toolBarItem.TextStyle.FontAttributes = imageEditorInfo.ToolbarSettings.TextStyle.FontAttributes;
                            toolBarItem.InvalidateDrawable();
                        }
                    }
                }
            }
            else if (propertyName == "FontFamily")
            {
                foreach (var item in toolbarItemsDictionary)
                {
                    if (item.Key.View is IconToolBarItem toolBarItem)
                    {
                        if (toolBarItem.TextStyle != null)
                        {
                            toolBarItem.TextStyle.FontFamily = imageEditorInfo.ToolbarSettings.TextStyle.FontFamily;
                            toolBarItem.InvalidateDrawable();
                        }
                    }
                }
            }
            else if (propertyName == "DisabledColor")
            {
                // Only disabled icons use DisabledColor, so enabled ones are left as they are.
                foreach (var item in toolbarItemsDictionary)
                {
                    if (item.Key.View is IconToolBarItem toolBarItem && !toolBarItem.IsEnabled)
                    {
                        toolBarItem.IconColor = imageEditorInfo.ToolbarSettings.DisabledColor;
                        toolBarItem.InvalidateDrawable();
                    }
                }
            }
            else if (propertyName == "Stroke")
            {
                // Stroke is the grid's own background, which shows in the gaps between toolbars.
                Background = imageEditorInfo.ToolbarSettings.Stroke;
            }
            else if (string.IsNullOrEmpty(propertyName))
            {
                // A full refresh sets both backgrounds, then recolours each non-swatch icon by its
                // enabled state along with its text colour.
                Background = imageEditorInfo.ToolbarSettings.Stroke;
                UpdateToolbarBackground();
                foreach (var item in toolbarItemsDictionary)
                {
                    if (item.Key.View is IconToolBarItem toolBarItem)
                    {
                        if (!toolBarItem.IsColorIcon)
                        {
                            toolBarItem.IconColor = toolBarItem.IsEnabled ? imageEditorInfo.ToolbarSettings.IconColor : imageEditorInfo.ToolbarSettings.DisabledColor;
                            toolBarItem.TextColor = imageEditorInfo.ToolbarSettings.TextStyle.TextColor;
                            toolBarItem.InvalidateDrawable();
                        }
                        else if (item.Key.View is SliderToolBarItem toolBarSliderItem)
                        {
                            toolBarSliderItem.TextColor = imageEditorInfo.ToolbarSettings.TextStyle.TextColor;
                            toolBarSliderItem.InvalidateDrawable();
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Destroy the resources used in the toolbar layout.
        /// </summary>
        internal void Dispose()
        {
            // Teardown runs in order: toolbars, description views, views shared with the header
            // and bottom layouts, stack layouts, the item map, and finally the grid's children.
            if (toolbars != null)
            {
                // Dispose the toolbars.
                foreach (var item in toolbars)
                {
                    var toolbar = item.Key;
                    if (toolbar != null)
                    {
                        // Unhooks tap, touch and long-press handlers first, so no event reaches
                        // this layout while the views are being disconnected.
                        UnWireEvents(toolbar);
                        if (toolbar.Parent is Layout parentToolbar)
                        {
                            // Detaches the toolbar from whatever layout holds it, whether this
                            // grid or a stack layout.
                            parentToolbar?.Children.Remove(toolbar);
                        }

                        toolbar.Handler?.DisconnectHandler();
                        toolbar.Handler = null;
                    }

                    var frameToolbar = item.Value;
                    if (frameToolbar != null)
                    {
                        // Dispose the toolbar items.
                        foreach (var toolItem in frameToolbar.ToolbarItems)
                        {
                            // Items inside groups are reached through their group here; plain
                            // items are handled later through the item map.
                            if (toolItem is ImageEditorToolbarGroupItem groupItem)
                            {
                                foreach (ImageEditorToolbarItem imageItem in groupItem.Items)
                                {
                                    var item1 = imageItem.ToolbarItem;
                                    if (item1 != null)
                                    {
                                        if (item1.Handler != null && item1.Handler.PlatformView != null)
                                        {
                                            item1.Handler.DisconnectHandler();
                                        }
                                    }

                                    // On keyboard navigation supports, to clear Icon focus.
                                    if (imageItem.View is IconToolBarItem iconToolBarItem)
                                    {
                                        // Dispose toolbar item views.
                                        if (iconToolBarItem.Handler != null && iconToolBarItem.Handler.PlatformView != null)
                                        {
                                            iconToolBarItem.Handler.DisconnectHandler();
                                        }

                                        // Clearing View matters because CreateToolbarItem builds a
                                        // new view only when View is null, so a layout built later
                                        // from the same description gets fresh views.
                                        imageItem.View = null;
                                    }
                                }

                                // Empties the group's item list in the description itself.
                                groupItem.Items.Clear();
                            }
                        }
                    }
                }

                toolbars.Clear();
            }

            // On closing the editor clear the keyboard navigation state.
            if (imageEditorToolbar != null && imageEditorToolbar.ToolbarItems != null)
            {
                // Walks the description tree one level into sub toolbars and clears their item
                // views, for the same reason as above.
                foreach (var toolItem in imageEditorToolbar.ToolbarItems)
                {
                    if (toolItem is ImageEditorToolbarGroupItem groupItem)
                    {
                        foreach (ImageEditorToolbarItem imageItem in groupItem.Items)
                        {
                            if (imageItem is ImageEditorToolbarItem item)
                            {
                                foreach (var sub in item.SubToolbars)
                                {
                                    if (sub is ImageEditorToolbar subbar)
                                    {
                                        foreach (var subitem in subbar.ToolbarItems)
                                        {
                                            if (subitem is ImageEditorToolbarItem toolItemSub)
                                            {
                                                toolItemSub.View = null;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (toolItem is ImageEditorToolbarItem groupToolItem)
                    {
                        foreach (var sub in groupToolItem.SubToolbars)
                        {
                            if (sub is ImageEditorToolbar subbar)
                            {
                                foreach (var subitem in subbar.ToolbarItems)
                                {
                                    if (subitem is ImageEditorToolbarItem toolItemSub)
                                    {
                                        toolItemSub.View = null;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Header toolbar.
            if (this.headerActions != null && this.headerActions is ToolbarLayout headerLayout)
            {
                // The header layout is another ToolbarLayout; its SfToolbar children have their
                // platform handlers disconnected here as well.
                foreach (var child in headerLayout.Children)
                {
                    if (child is SfToolbar view)
                    {
                        if (view.Handler != null && view.Handler.PlatformView != null)
                        {
                            view.Handler.DisconnectHandler();
                        }
                    }
                }
            }

            // Bottom toolbar.
            if (this.toolbarActions != null && this.toolbarActions is ImageEditLayout toolbarLayout)
            {
                // The bottom editing layout's SfToolbar children are disconnected the same way.
                foreach (var child in toolbarLayout.Children)
                {
                    if (child is SfToolbar view)
                    {
                        if (view.Handler != null && view.Handler.PlatformView != null)
                        {
                            view.Handler.DisconnectHandler();
                        }
                    }
                }
            }

            // Each key is the hidden SfToolbar that a stack layout stands in for, and each value
            // is that stack layout.
            if (customLayouts != null)
            {
                // Dispose the toolbars.
                foreach (var item in customLayouts)
                {
                    var toolbar = item.Key;
                    if (toolbar != null)
                    {
                        UnWireEvents(toolbar);
                        var parentToolbar = toolbar.Parent as Layout;
                        if (parentToolbar != null)
                        {
                            parentToolbar.Children.Remove(toolbar);
                        }

                        toolbar.Handler?.DisconnectHandler();
                        toolbar.Handler = null;
                    }

                    var frameToolbar = item.Value;
                    if (frameToolbar != null)
                    {
                        if (frameToolbar.Handler != null && frameToolbar.Handler.PlatformView != null)
                        {
                            frameToolbar.Handler.DisconnectHandler();
                        }
                    }
                }

                customLayouts.Clear();
            }

            // The last pass over every item disconnects both the icon view and its SfToolbarItem
            // wrapper.
            if (toolbarItemsDictionary != null)
            {
                // On closing the editor clear the keyboard navigation state.
                foreach (var toolbarItem in toolbarItemsDictionary)
                {
                    // On keyboard navigation supports, to clear Icon focus.
                    if (toolbarItem.Value.View is IconToolBarItem iconToolBarItem)
                    {
                        // Dispose toolbar item views.
                        if (iconToolBarItem.Handler != null && iconToolBarItem.Handler.PlatformView != null)
                        {
                            iconToolBarItem.Handler.DisconnectHandler();
                        }

                        toolbarItem.Value.View = null;
                    }

                    var item = toolbarItem.Key;
                    if (item != null)
                    {
                        if (item.Handler != null && item.Handler.PlatformView != null)
                        {
                            item.Handler.DisconnectHandler();
                        }
                    }
                }

                toolbarItemsDictionary.Clear();
            }

            // Disconnects and forgets the item that was selected, if any.
            if (toolbarItem != null)
            {
                if (toolbarItem.Handler != null)
                {
                    toolbarItem.Handler.DisconnectHandler();
                }

                toolbarItem = null;
            }

            // Removing the children last leaves an empty grid.
            if (this.Children != null)
            {
                this.Children.Clear();
            }
        }

        /// <summary>
        /// Update the toolbar background.
        /// </summary>
        private void UpdateToolbarBackground()
        {
            // The background goes on every registered toolbar and on every stack layout used in
            // place of a split toolbar.
            foreach (var item in toolbars)
            {
                item.Key.Background = imageEditorInfo.ToolbarSettings.Background;
            }

            foreach (var item in customLayouts)
            {
                item.Value.Background = imageEditorInfo.ToolbarSettings.Background;
            }
        }

        /// <summary>
        /// Applies the liquid glass effect setting to the toolbar.
        /// </summary>
        /// <param name="toolbar">Defines the toolbar.</param>
        private void ApplyLiquidGlassEffect(SfToolbar toolbar)
        {
            // Copies the editor's liquid glass setting; every SfToolbar this layout creates passes
            // through here.
            toolbar.EnableLiquidGlassEffect = imageEditorInfo.EnableLiquidGlassEffect;
        }

        /// <summary>
        /// Create the toolbars in the layout.
        /// </summary>
        private void CreateToolbars()
        {
            // Both colours are read once and passed down, so every item built in this pass shares
            // them.
            var iconColor = imageEditorInfo.ToolbarSettings.IconColor;
            var disabledColor = imageEditorInfo.ToolbarSettings.DisabledColor;
            // If any top-level group item exists, only the group items are turned into views;
            // other top-level items are not built.
            if (imageEditorToolbar.ToolbarItems.OfType<ImageEditorToolbarGroupItem>().Any())
            {
                var headerItem = imageEditorToolbar.ToolbarItems.OfType<ImageEditorToolbarGroupItem>().ToList();
                CreateGroupToolbarItems(headerItem, iconColor, disabledColor);
            }
            else
            {
                var toolbarView = new SfToolbar();
                ApplyLiquidGlassEffect(toolbarView);
                // The single main toolbar spaces items 15 apart; group toolbars use 0.
                toolbarView.ItemSpacing = 15;
                toolbarView.DefaultPadding = 0;
                // SetMainToolbarVisibility looks for this name, so "return to main toolbar" has an
                // effect only in the single-toolbar layout.
                toolbarView.Name = "MainToolbar";
                toolbarView.Orientation = ToolbarHelper.GetToolbarItemsOrientation(imageEditorToolbar.Orientation);
                // Added without a row or column, it sits at row 0, column 0 until ShowToolbar
                // moves things around it.
                Add(toolbarView);
                AddToolbarLayout(toolbarView, imageEditorToolbar);
                CreateToolbarItems(imageEditorToolbar.ToolbarItems.OfType<ImageEditorToolbarItem>().ToList(), iconColor, disabledColor, toolbarView);
                // Events are hooked after the items exist, because WireEvents checks the items for
                // sliders.
                WireEvents(toolbarView);
            }
        }

        private void CreateGroupToolbarItems(List<ImageEditorToolbarGroupItem> items, Color iconColor, Color disabledColor)
        {
            // Each group gets its own SfToolbar: column i of row 0 when horizontal, row i of
            // column 0 when vertical.
            for (var i = 0; i < items.Count(); i++)
            {
                var groupItems = items[i];
                var toolbarView = new SfToolbar();
                ApplyLiquidGlassEffect(toolbarView);
                toolbarView.ItemSpacing = 0;
                toolbarView.DefaultPadding = 0;
                if (imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
                {
                    ColumnDefinitions.Add(new ColumnDefinition());
                    // Grid.Add takes the column first and then the row.
                    this.Add(toolbarView, i, 0);
                }
                else
                {
                    RowDefinitions.Add(new RowDefinition());
                    this.Add(toolbarView, 0, i);
                }

                toolbarView.Orientation = ToolbarHelper.GetToolbarItemsOrientation(imageEditorToolbar.Orientation);
                AddToolbarLayout(toolbarView, imageEditorToolbar);
                CreateToolbarItems(groupItems.Items, iconColor, disabledColor, toolbarView);
                // The group's alignment is applied to every item afterwards, replacing the
                // per-item alignment CreateToolbarItem set.
                var alignment = ToolbarHelper.GetToolbarAlignment(groupItems.Alignment);
                foreach (var item in toolbarView.Items)
                {
                    item.Alignment = alignment;
                }

                WireEvents(toolbarView);
            }
        }

        /// <summary>
        /// Create and add all the toolbar items.
        /// </summary>
        private void CreateToolbarItems(List<ImageEditorToolbarItem> items, Color iconColor, Color disabledColor, SfToolbar toolbarView)
        {
            // Items are added in description order, which is also their on-screen order.
            foreach (var item in items)
            {
                CreateToolbarItem(iconColor, disabledColor, toolbarView, item);
            }
        }

        /// <summary>
        /// Create sub toolbar sub toolbar items.
        /// </summary>
        /// <param name="iconColor">Defines the icon color.</param>
        /// <param name="disabledColor">Defines the disabled color.</param>
        /// <param name="item">Defines the toolbar item.</param>
        /// <param name="subToolbar">Defines the sub toolbar.</param>
        private void CreateSubToolbarIteams(Color iconColor, Color disabledColor, ImageEditorToolbarItem item, ImageEditorToolbar subToolbar)
        {
            // A sub toolbar with no items gets no view, so its ToolbarView stays null.
            if (subToolbar.ToolbarItems == null)
            {
                return;
            }

            // A sub toolbar made of groups goes through the group builder, which adds more columns
            // or rows to this grid.
            if (subToolbar.ToolbarItems.OfType<ImageEditorToolbarGroupItem>().Any())
            {
                var headerItem = subToolbar.ToolbarItems.OfType<ImageEditorToolbarGroupItem>().ToList();
                CreateGroupToolbarItems(headerItem, iconColor, disabledColor);
            }
            else
            {
                SfToolbar toolbarView = null;
                var itemName = item.Name;
                // All shape items share one "ShapeProperty" toolbar and all effect items share one
                // "EffectsSlider" toolbar. The first tap creates it, for example Rectangle; later
                // ones, for example Circle, reuse it.
                switch (item.Name)
                {
                    case "Rectangle":
                    case "Circle":
                    case "Line":
                    case "Arrow":
                    case "DoubleArrow":
                    case "Dotted":
                    case "DottedArrow":
                    case "DottedDoubleArrow":
                    case "Polygon":
                    case "Polyline":
                        toolbarView = GetToolbar("ShapeProperty");
                        itemName = "ShapeProperty";
                        break;
                    case "Brightness":
                    case "Contrast":
                    case "Hue":
                    case "Saturation":
                    case "Exposure":
                    case "Opacity":
                    case "Blur":
                    case "Sharpen":
                        toolbarView = GetToolbar("EffectsSlider");
                        itemName = "EffectsSlider";
                        break;
                }

                // CreateToolbarView builds a hidden toolbar named after the item, or after the
                // shared name chosen above.
                if (toolbarView == null)
                {
                    toolbarView = CreateToolbarView(iconColor, disabledColor, subToolbar, itemName);
                }
                else
                {
                    // A shared toolbar already exists: the description is pointed at it, but
                    // TryAdd keeps the first description in the map, and nothing new is added to
                    // the grid.
                    AddToolbarLayout(toolbarView, subToolbar);
                    return;
                }

                AddToolbarLayout(toolbarView, subToolbar);
                // Toolbars with these names that contain a Separator are split into several
                // SfToolbars inside a stack layout; all others are added whole.
                bool isPresence = subToolbar.ToolbarItems.Any(p => p.Name == "Separator");
                if (isPresence && (itemName == "Effects" || itemName == "ShapeStrokeColor" || itemName == "PenStrokeColor" || itemName == "TextColor" || itemName == "Text"))
                {
                    CreateCustomToolbarLayout(subToolbar, toolbarView);
                }
                else
                {
                    // Added at row 0, column 0; ShowToolbar assigns its real row or column when it
                    // is shown.
                    Add(toolbarView);
                }
            }
        }

        /// <summary>
        /// Create home custom toolbar layout.
        /// </summary>
        /// <param name="currentToolbar">Defines the current toolbar</param>
        /// <param name="toolbarView">Defines the actual toolbar.</param>
        private void CreateCustomToolbarLayout(ImageEditorToolbar currentToolbar, SfToolbar toolbarView)
        {
            // Splits the items at each Separator into consecutive toolbars. A, B, Sep, C, D gives
            // [A, B, Sep] and [C, D]; A, B, C, Sep, D gives [A, B, C] and [Sep, D].
            List<SfToolbar> toolbarList = new List<SfToolbar>();
            SfToolbar toolbar = new SfToolbar();
            ApplyLiquidGlassEffect(toolbar);
            toolbar.ItemSpacing = toolbarView.ItemSpacing;
            toolbar.DefaultPadding = 0;
            toolbarList.Add(toolbar);
            foreach (ImageEditorToolbarItem item in currentToolbar.ToolbarItems.OfType<ImageEditorToolbarItem>())
            {
                // Items whose view was never built have no SfToolbarItem and are left out.
                if (item.ToolbarItem != null)
                {
                    if (item.Name == "Separator")
                    {
                        var separatorToolbarView = new SfToolbar();
                        ApplyLiquidGlassEffect(separatorToolbarView);
                        separatorToolbarView.ItemSpacing = toolbarView.ItemSpacing;
                        separatorToolbarView.DefaultPadding = 0;
                        // A separator stays at the end of the first toolbar only while that
                        // toolbar holds fewer than three items; otherwise it starts the next one.
                        if (toolbarList.Count == 1 && toolbar.Items?.Count < 3)
                        {
                            toolbar.Items?.Add(item.ToolbarItem);
                        }
                        else
                        {
                            separatorToolbarView.Items?.Add(item.ToolbarItem);
                        }

                        // Items after a separator go into the new toolbar until the next
                        // separator.
                        toolbar = separatorToolbarView;
                        toolbarList.Add(toolbar);
                        continue;
                    }

                    // The same SfToolbarItem objects that CreateToolbarView put into toolbarView
                    // are added here to the split toolbars.
                    toolbar.Items?.Add(item.ToolbarItem);
                }
            }

            // Orientation.
            bool isHorizontal = imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal;

            // Create layout to maintain the item.
            ToolbarCustomLayout toolbarStackLayout = new(isHorizontal);
            // The stack layout starts with the source toolbar's visibility, which
            // CreateToolbarView set to hidden.
            toolbarStackLayout.IsVisible = toolbarView.IsVisible;

            // The source toolbar is hooked as well as each split toolbar; taps on screen come from
            // the split toolbars.
            WireEvents(toolbarView);
            var backgroundColor = imageEditorInfo.ToolbarSettings.Background;
            foreach (SfToolbar separatorToolbarView in toolbarList)
            {
                separatorToolbarView.HorizontalOptions = LayoutOptions.Center;
                separatorToolbarView.VerticalOptions = toolbarView.VerticalOptions;
                separatorToolbarView.Orientation = toolbarView.Orientation;
                separatorToolbarView.Background = backgroundColor;
                WireEvents(separatorToolbarView);
                toolbarStackLayout.Add(separatorToolbarView);
                // Vertical layouts pin each split toolbar to the top.
                if (!isHorizontal)
                {
                    separatorToolbarView.VerticalOptions = LayoutOptions.Start;
                }
            }

            // The stack layout's height (horizontal) or width (vertical) is the size computed for
            // the whole description.
            double toolbarSize = ToolbarHelper.GetToolbarSize(currentToolbar, isHorizontal, false, 0.0);

            if (imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
            {
                toolbarStackLayout.HeightRequest = toolbarSize;
            }
            else
            {
                toolbarStackLayout.WidthRequest = toolbarSize;
            }

            // ToolbarView now points at the stack layout rather than the SfToolbar, so ShowToolbar
            // and HideToolbar move and toggle the whole stack.
            currentToolbar.ToolbarView = toolbarStackLayout;
            toolbarStackLayout.Background = backgroundColor;
            // Keyed by the source toolbar, which stays in the toolbar map under its name, so name
            // lookups can still reach the stack that is on screen.
            customLayouts.TryAdd(toolbarView, toolbarStackLayout);
            Add(toolbarStackLayout);
        }

        /// <summary>
        /// Creates sub toolbar.
        /// </summary>
        /// <param name="iconColor">Defines the icon color.</param>
        /// <param name="disabledColor">Defines the disabled color.</param>
        /// <param name="subToolbar">Defines the sub toolbar.</param>
        /// <param name="itemName">Defines the toolbar item name.</param>
        /// <returns>Returns the toolbar value.</returns>
        private SfToolbar CreateToolbarView(Color iconColor, Color disabledColor, ImageEditorToolbar subToolbar, string itemName)
        {
            // Sub toolbars are named after their item, which is the name GetToolbar later uses to
            // find them.
            var toolbarView = new SfToolbar();
            ApplyLiquidGlassEffect(toolbarView);
            toolbarView.Name = itemName;
            toolbarView.ItemSpacing = 10;
            toolbarView.DefaultPadding = 0;
            // Starts hidden and marks the description hidden too; ShowToolbar makes it visible.
            SetToolbarViewVisibility(toolbarView, subToolbar, false);
            toolbarView.Orientation = ToolbarHelper.GetToolbarItemsOrientation(imageEditorToolbar.Orientation);
            CreateToolbarItems(subToolbar.ToolbarItems.OfType<ImageEditorToolbarItem>().ToList(), iconColor, disabledColor, toolbarView);
            WireEvents(toolbarView);
            return toolbarView;
        }

        /// <summary>
        /// Create and add the given toolbar item in the toolbar.
        /// </summary>
        /// <param name="iconColor">Defines the icon color.</param>
        /// <param name="disabledColor">Defines the disabled color.</param>
        /// <param name="toolbarView">Defines the toolbar view.</param>
        /// <param name="item">Defines the toolbar item.</param>
        private void CreateToolbarItem(Color iconColor, Color disabledColor, SfToolbar toolbarView, ImageEditorToolbarItem item)
        {
            // A new SfToolbarItem wrapper is created on every call, even when the description
            // already carries a view.
            SfToolbarItem toolBarItem = new SfToolbarItem();

            // A view the description already holds is reused; only a missing view is built here.
            if (item.View == null)
            {
                bool hasHorizontalOrientation = imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal;
                // These fixed names get sliders; every other name gets an icon.
                switch (item.Name)
                {
                    case "EffectsSlider":
                    case "ShapeStrokeThicknessSlider":
                    case "PenStrokeThicknessSlider":
                    case "ShapeStrokeOpacitySlider":
                    case "PenStrokeOpacitySlider":
                    case "TextColorOpacitySlider":
                    case "TextBackgroundOpacitySlider":
                        this.CreateSliderToolbarItem(toolbarView, item, hasHorizontalOrientation);
                        break;
                    default:
                        this.CreateIconToolbarItem(iconColor, disabledColor, item, hasHorizontalOrientation);
                        break;
                }
            }

            // If no view exists after building, the item is not added to the toolbar or the map.
            if (item.View == null)
            {
                return;
            }

            // Links description and wrapper both ways; CreateCustomToolbarLayout and Dispose rely
            // on item.ToolbarItem.
            item.ToolbarItem = toolBarItem;
            toolBarItem.View = item.View;
            toolBarItem.Name = item.Name;
            // Items are centred on horizontal toolbars and start-aligned on vertical ones.
            toolBarItem.Alignment = imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal ? ToolbarItemAlignment.Center : ToolbarItemAlignment.Start;
            // The description's enabled and visible states become the view's initial state.
            item.View.IsEnabled = item.IsEnabled;
            item.View.IsVisible = item.IsVisible;
            toolBarItem.IsEnabled = item.IsEnabled;
            toolbarView.Items?.Add(toolBarItem);
            // This map is what GetImageToolbarItem, GetToolbarItem and ContainsToolbarItem search,
            // so an item is reachable from them only after this step.
            toolbarItemsDictionary.TryAdd(toolBarItem, item);
        }

        /// <summary>
        /// Create the toolbar item as an icon.
        /// </summary>
        /// <param name="iconColor">Defines the icon color.</param>
        /// <param name="disabledColor">Defines the disabled color.</param>
        /// <param name="item">Defines the toolbar item.</param>
        /// <param name="isHorizontal">Indicates whether the toolbar orientation is horizontal or vertical.</param>
        private void CreateIconToolbarItem(Color iconColor, Color disabledColor, ImageEditorToolbarItem item, bool isHorizontal)
        {
            // Colour swatches and opacity icons get no path data; their look comes from IconColor
            // and IsColorIcon below.
            PathF iconPath = null;

            if (item.Name != "Color" && item.Name != "PenStrokeOpacity" && item.Name != "ShapeStrokeOpacity" && item.Name != "TextColorOpacity" && item.Name != "TextBackgroundOpacity")
            {
                iconPath = PathBuilder.Build(ToolbarHelper.GetPathData(item.Name));
            }

            string text = item.Text;
            ImageEditorTextStyle textStyle = this.imageEditorInfo.ToolbarSettings.TextStyle;
            // A disabled item is drawn in DisabledColor from the start.
            Color iconColorValue = item.IsEnabled ? iconColor : disabledColor;
            var toolBarItemView = new IconToolBarItem(iconPath, iconColorValue, textStyle.TextColor, item.Name, textStyle, text);
            // An item with text is as wide as the measured text plus 5, but never narrower than
            // the icon. With an icon width of 40, text of 52 gives 57, and text of 20 gives 40.
            if (!string.IsNullOrEmpty(text) && textStyle != null)
            {
                var calculatedTextWidth = 5d;
                var fontSize = ImageHelper.GetTextFontSize(textStyle.FontSize, true);
                var font = ImageHelper.GetTextStyle(textStyle, (float)fontSize);
                var width = TextMeasurer.CreateTextMeasurer().MeasureText(text, font).Width + calculatedTextWidth;
                toolBarItemView.WidthRequest = width < imageEditorInfo.ToolbarSettings.IconSize.Width ? imageEditorInfo.ToolbarSettings.IconSize.Width : width;
            }
            else
            {
                toolBarItemView.WidthRequest = imageEditorInfo.ToolbarSettings.IconSize.Width;
            }

            toolBarItemView.HeightRequest = imageEditorInfo.ToolbarSettings.IconSize.Height;
            // Separators are thin dividers: narrow and shorter than an icon when horizontal, with
            // the two sizes swapped when vertical.
            if (item.Name == "Separator")
            {
                toolBarItemView.IsSeparator = true;
                if (imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
                {
                    toolBarItemView.WidthRequest = ToolbarHelper.GetSeparatorWidth();
                    toolBarItemView.HeightRequest = ToolbarHelper.GetSeparatorHeight(imageEditorInfo.ToolbarSettings.IconSize.Height);
                    toolBarItemView.IconColor = imageEditorInfo.ToolbarSettings.SeparatorIconColor;
                }
                else
                {
                    toolBarItemView.HeightRequest = ToolbarHelper.GetSeparatorWidth();
                    toolBarItemView.WidthRequest = ToolbarHelper.GetSeparatorHeight(imageEditorInfo.ToolbarSettings.IconSize.Height);
                }
            }

            // A description with a Color becomes a colour swatch drawn in that colour.
            if (item.Color != null)
            {
                toolBarItemView.IconColor = item.Color;
                toolBarItemView.IsColorIcon = true;
            }

            switch (item.Name)
            {
                // The fill and stroke choices show the default annotation colour until a shape's
                // colour replaces it.
                case "ShapeFill":
                case "ShapeStroke":
                    toolBarItemView.IconColor = ImageHelper.GetAnnotationDefaultColor();
                    if (item.Name == "ShapeStroke")
                    {
                        toolBarItemView.IsShapeStroke = true;
                    }

                    break;
                // Opacity icons start transparent and are marked as swatches, which keeps them out
                // of the IconColor refresh.
                case "PenStrokeOpacity":
                case "ShapeStrokeOpacity":
                case "TextColorOpacity":
                case "TextBackgroundOpacity":
                    toolBarItemView.IconColor = Colors.Transparent;
                    toolBarItemView.IsColorIcon = true;
                    break;
            }

            item.View = toolBarItemView;
        }

        /// <summary>
        /// Create slider toolbar item.
        /// </summary>
        /// <param name="toolbarView">Defines the toolbarview.</param>
        /// <param name="item">Defines the toolbar item.</param>
        /// <param name="isHorizontal">Indicates whether the toolbar orientation is horizontal or vertical.</param>
        private void CreateSliderToolbarItem(SfToolbar toolbarView, ImageEditorToolbarItem item, bool isHorizontal)
        {
            // Create the slider.
            SliderToolBarItem sliderToolBarItem = null;
            // Only one EffectsSlider view is ever built.
            if (item.Name == "EffectsSlider")
            {
                // Searches the shared "EffectsSlider" toolbar for an existing slider item.
                var slider = this.GetToolbar("EffectsSlider")?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.View is SliderToolBarItem)?.View as SliderToolBarItem;
                if (slider != null)
                {
                    // If one exists, no second slider is built; item.View takes the local
                    // variable, and CreateToolbarItem's next null check decides whether anything
                    // is added.
                    item.View = sliderToolBarItem;
                    return;
                }

                sliderToolBarItem = new SliderToolBarItem(isHorizontal, imageEditorToolbar.Position, imageEditorInfo.ToolbarSettings.TextStyle.TextColor, imageEditorInfo.IsRTL);
                // Effect sliders run from -1 to 1 around a neutral 0, with deferred updates and a
                // delay of 100 between value changes.
                sliderToolBarItem.Slider.Minimum = -1;
                sliderToolBarItem.Slider.Maximum = 1;
                sliderToolBarItem.Slider.Value = 0;
                sliderToolBarItem.Slider.EnableDeferredUpdate = true;
                sliderToolBarItem.Slider.DeferredUpdateDelay = 100;
            }
            else
            {
                switch (item.Name)
                {
                    case "ShapeStrokeThicknessSlider":
                    case "PenStrokeThicknessSlider":
                        sliderToolBarItem = new SliderToolBarItem(isHorizontal, imageEditorToolbar.Position, imageEditorInfo.ToolbarSettings.TextStyle.TextColor, imageEditorInfo.IsRTL);
                        sliderToolBarItem.Text = SfImageEditorResources.GetLocalizedString("Stroke");
                        // Stroke thickness runs from 0.1 to 20 and starts at 3;
                        // OnStrokeThicknessTapped lowers the maximum to 10 for polygons and
                        // polylines.
                        sliderToolBarItem.Slider.Minimum = 0.1;
                        sliderToolBarItem.Slider.Maximum = 20;
                        sliderToolBarItem.Slider.Value = 3;
                        break;
                    default:
                        sliderToolBarItem = new SliderToolBarItem(isHorizontal, imageEditorToolbar.Position, imageEditorInfo.ToolbarSettings.TextStyle.TextColor, imageEditorInfo.IsRTL);
                        sliderToolBarItem.Text = SfImageEditorResources.GetLocalizedString("Opacity");
                        // Every other slider is an opacity slider from 0 to 1, starting fully
                        // opaque.
                        sliderToolBarItem.Slider.Minimum = 0;
                        sliderToolBarItem.Slider.Maximum = 1;
                        sliderToolBarItem.Slider.Value = 1;
                        break;
                }
            }

            // Sliders talk to this layout only through ValueChanged; WireEvents skips any toolbar
            // that holds a slider.
            sliderToolBarItem.Slider.ValueChanged += this.OnSliderValueChanged;
            // The toolbar is sized for a slider, and the slider item is 0.5 smaller so it fits
            // inside.
            var height = ToolbarHelper.GetToolbarSize(this.imageEditorToolbar, isHorizontal, true, 0);
            var width = ToolbarHelper.GetSliderWidth();
            if (isHorizontal)
            {
                toolbarView.HeightRequest = height;
                sliderToolBarItem.HeightRequest = height - 0.5;
                sliderToolBarItem.WidthRequest = width;
            }
            else
            {
                // When vertical the slider stands upright, so the toolbar's width and the slider's
                // height swap roles.
                toolbarView.WidthRequest = height;
                sliderToolBarItem.WidthRequest = height - 0.5;
                sliderToolBarItem.Slider.WidthRequest = height - 0.5;
                sliderToolBarItem.HeightRequest = width;
            }

            item.View = sliderToolBarItem;
        }

        /// <summary>
        /// Add the toolbar in the given layout.
        /// </summary>
        /// <param name="toolbarView">Defines the toolbar.</param>
        /// <param name="item">Defines the toolbar item.</param>
        private void AddToolbarLayout(SfToolbar toolbarView, ImageEditorToolbar item)
        {
            // Slider toolbars keep the size CreateSliderToolbarItem gave them; every other toolbar
            // is sized from its description, as height when horizontal and width when vertical.
            if (toolbarView.Name != "EffectsSlider" && toolbarView.Name != "ShapeStrokeThickness" && toolbarView.Name != "PenStrokeThickness" && toolbarView.Name != "PenStrokeOpacity" && toolbarView.Name != "ShapeStrokeOpacity" && toolbarView.Name != "TextColorOpacity" && toolbarView.Name != "TextBackgroundOpacity")
            {
                double height = ToolbarHelper.GetToolbarSize(item, true, false, 0);
                if (imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
                {
                    toolbarView.HeightRequest = height;
                }
                else
                {
                    toolbarView.WidthRequest = height;
                }
            }

            // Colour toolbars have zero spacing so their swatches sit edge to edge.
            switch (toolbarView.Name)
            {
                case "ShapeStrokeColor":
                case "PenStrokeColor":
                case "TextColor":
                case "TextBackground":
                    toolbarView.ItemSpacing = 0.0;
                    break;
            }

            toolbarView.Background = imageEditorInfo.ToolbarSettings.Background;
            // The description points at its SfToolbar view; CreateCustomToolbarLayout may later
            // replace this with a stack layout.
            item.ToolbarView = toolbarView;
            // TryAdd keeps the first description for a view, so a shared toolbar keeps the
            // description it was first registered with.
            toolbars.TryAdd(toolbarView, item);
        }

        /// <summary>
        /// Defines the event handlers of toolbar tapped and item touch interaction event.
        /// </summary>
        /// <param name="toolbar">Defines the toolbar.</param>
        private void WireEvents(SfToolbar toolbar)
        {
            // Toolbars holding a slider get no tap, touch or long-press handlers; UnWireEvents
            // repeats the same check so the two stay paired.
            if (toolbar.Items != null && toolbar.Items.OfType<SfToolbarItem>().Any(i => i.View is SliderToolBarItem))
            {
                return;
            }

            toolbar.Tapped += this.OnToolbarItemTapped;
            toolbar.ItemTouchInteraction += this.OnToolbarItemTouchInteraction;
            toolbar.ItemLongPressed += this.OnToolbarItemLongPressed;
        }

        /// <summary>
        /// Gets the effects values.
        /// </summary>
        /// <returns>Returns the effect value.</returns>
        private double GetEffectValue()
        {
            // Without a value table the slider starts at 0.
            if (effectValue == null)
            {
                return 0;
            }

            // An effect missing from the table, such as ImageEffect.None, gives 0.
            return effectValue.GetValueOrDefault(selectedEffect);
        }

        /// <summary>
        /// Loads the effect value.
        /// </summary>
        private void LoadEffectValues()
        {
            // Opacity's neutral value is 1 and all others are 0. This runs at construction, on
            // Reset and on every ResetLayout, so slider positions are lost whenever the toolbars
            // are reset.
            effectValue = new Dictionary<ImageEffect, double>
            {
                { ImageEffect.Brightness, 0 },
                { ImageEffect.Blur, 0 },
                { ImageEffect.Opacity, 1 },
                { ImageEffect.Contrast, 0 },
                { ImageEffect.Saturation, 0 },
                { ImageEffect.Hue, 0 },
                { ImageEffect.Exposure, 0 },
                { ImageEffect.Sharpen, 0 },
            };
        }

        /// <summary>
        /// Occurs when a toolbar item tapped.
        /// </summary>
        /// <param name="sender">Defines the instance of this tapping event.</param>
        /// <param name="e">Defines the event argument of this tapping event.</param>
        private void OnToolbarItemTapped(object sender, ToolbarTappedEventArgs e)
        {
            // Touch taps and the Enter key share the same handler.
            this.HandleItemTapped(e.NewToolbarItem, e.PreviousToolbarItem);
        }

        /// <summary>
        /// Handles the toolbar item tapped event.
        /// </summary>
        /// <param name="selectedItem">Defines the current selected item.</param>
        /// <param name="previousToolbarItem">Defines the previous selected item.</param>
        private void HandleItemTapped(SfToolbarItem selectedItem, SfToolbarItem previousToolbarItem)
        {
            // Does nothing until SetDependentInterfaces has supplied the editor actions.
            if (toolbarActions == null)
            {
                return;
            }

            // isValueChanged tells SetIconSelection whether to draw the icon selected;
            // updateSelection false means the handler below has managed selection itself.
            bool isValueChanged = false;
            bool updateSelection = true;
            if (selectedItem != null)
            {
                // A tap on an item that has no description leaves item null, and the event is
                // raised with a null ToolbarItem.
                var item = GetImageToolbarItem(selectedItem);
                var toolbarItemSelectedEventArgs = new ToolbarItemSelectedEventArgs()
                {
                    ToolbarItem = item
                };

                // If the app's ToolbarItemSelected handler marks the event handled, the built-in
                // action, keyboard state and selection are all skipped.
                bool handled = imageEditorInfo.RaiseToolbarItemSelectedEvent(toolbarItemSelectedEventArgs);
                if (handled)
                {
                    return;
                }

                // A null item or a null SubToolbars list both count as having no sub toolbar.
                bool hasSubToolbar = item?.SubToolbars?.Count > 0;

                // Dispatches by item name; names not listed fall through to the generic show/hide
                // toggle.
                switch (selectedItem.Name)
                {
                    case "Browse":
                    case "Undo":
                    case "Redo":
                    case "ZoomOut":
                    case "ZoomIn":
                    case "Reset":
                    case "Save":
                    case "SaveEdit":
                        this.OnHeaderToolbarItemTapped(selectedItem, hasSubToolbar, ref isValueChanged);
                        break;
                    case "Crop":
                    case "custom":
                    case "original":
                    case "ellipse":
                    case "circle":
                    case "square":
                    case "3:1":
                    case "3:2":
                    case "4:3":
                    case "5:4":
                    case "7:5":
                    case "16:9":
                    case "Rotate":
                    case "FlipHorizontal":
                    case "FlipVertical":
                        this.OnCropToolbarItemTapped(selectedItem, hasSubToolbar, ref isValueChanged);
                        break;
                    case "Shape":
                    case "Rectangle":
                    case "Circle":
                    case "Arrow":
                    case "Line":
                    case "Dotted":
                    case "DoubleArrow":
                    case "DottedArrow":
                    case "DottedDoubleArrow":
                    case "Polygon":
                    case "Polyline":
                    case "ShapeStrokeThickness":
                    case "ShapeStrokeColor":
                    case "ShapeFill":
                    case "ShapeStroke":
                        this.OnShapeToolbarItemTapped(selectedItem, hasSubToolbar, ref isValueChanged, ref updateSelection);
                        break;
                    case "Pen":
                    case "PenStrokeThickness":
                    case "PenStrokeColor":
                        this.OnPenToolbarItemTapped(selectedItem, hasSubToolbar, ref isValueChanged);
                        break;
                    case "Effects":
                        // Opening Effects first returns to the main toolbar, which closes any
                        // other open panel; a second tap closes the effect panel.
                        if (hasSubToolbar)
                        {
                            if (!ToolbarHelper.IsIconSelected(selectedItem))
                            {
                                SetMainToolbarVisibility();
                                ShowToolbar(selectedItem);
                                isValueChanged = true;
                            }
                            else
                            {
                                HideToolbar(selectedItem);
                                ResetSelectedToolbarItem();
                            }
                        }

                        break;
                    case "Blur":
                    case "Contrast":
                    case "Sharpen":
                    case "Brightness":
                    case "Saturation":
                    case "Hue":
                    case "Opacity":
                    case "Exposure":
                        // The slider appears only when ApplyEffect says the effect was picked;
                        // tapping the current effect again returns false and unselects it.
                        isValueChanged = this.ApplyEffect(selectedItem);
                        break;
                    case "Text":
                    case "AddText":
                    case "FontFamily":
                    case "TextAlignment":
                    case "FontAttributes":
                    case "TextColor":
                    case "TextBackground":
                    case "Start":
                    case "Center":
                    case "End":
                    case "DefaultText":
                    case "Handlee":
                    case "PinyonScript":
                    case "KaushanScript":
                    case "Boogaloo":
                    case "Bold":
                    case "Italic":
                        this.OnTextToolbarItemTapped(selectedItem, hasSubToolbar, ref isValueChanged, ref updateSelection);
                        break;
                    // Back throws away the edit in progress, returns to the main toolbar and
                    // clears the unsaved flag.
                    case "Back":
                        toolbarActions.CancelEdit();
                        this.SetMainToolbarVisibility();
                        toolbarActions.HasUnsavedEdits = false;
                        headerActions?.ShowTickView(false);
                        break;
                    // The indicators are cleared before the annotation is deleted, and the main
                    // toolbar is shown last.
                    case "Delete":
                        headerActions?.ShowTickView(false);
                        this.SetTextIconRectColor("TextColor");
                        this.SetTextIconRectColor("TextBackground");
                        toolbarActions.DeleteAnnotaion();
                        this.SetMainToolbarVisibility();
                        break;
                    // Without a sub toolbar, Color applies the swatch colour at once;
                    // SetAnnotationColor sets the swatch selection itself, so the generic
                    // selection is skipped.
                    case "Color":
                        if (hasSubToolbar)
                        {
                            ShowSubToolbar(selectedItem, out isValueChanged);
                        }
                        else
                        {
                            this.SetAnnotationColor(selectedItem);
                            updateSelection = false;
                        }

                        break;
                    // Opacity icons toggle their own selection in OnOpacityIconTapped.
                    case "ShapeStrokeOpacity":
                    case "PenStrokeOpacity":
                    case "TextColorOpacity":
                    case "TextBackgroundOpacity":
                        this.OnOpacityIconTapped(selectedItem);
                        updateSelection = false;
                        break;
                    // Any other item with sub toolbars opens them on the first tap and closes them
                    // on the next.
                    default:
                        if (hasSubToolbar)
                        {
                            if (!ToolbarHelper.IsIconSelected(selectedItem))
                            {
                                ShowToolbar(selectedItem);
                                isValueChanged = true;
                            }
                            else
                            {
                                HideToolbar(selectedItem);
                                ResetSelectedToolbarItem();
                            }
                        }

                        break;
                }

                // If any item not selected using the keyboard, navigation will be ignored.
                ClearKeyboardSelection();
                // selectedItem must be in the item map, or the indexer throws. Every view built
                // here is registered in CreateToolbarItem, including those also placed in split
                // toolbars.
                keyboardItem = toolbarItemsDictionary[selectedItem];

                // Returns input focus to the editor after any tap.
                imageEditorInfo.SetFocus();

                if (!updateSelection)
                {
                    return;
                }

                // Remembers the tapped item so the next ResetSelectedToolbarItem, or the next tap,
                // can unselect it.
                toolbarItem = selectedItem;
                ToolbarHelper.SetIconSelection(selectedItem, previousToolbarItem, true, isValueChanged);
            }
        }

        /// <summary>
        /// Sets the text icon color to transparent if it does not have default colors.
        /// </summary>
        /// <param name="toolbarName">Defines the toolbar name.</param>
        private void SetTextIconRectColor(string toolbarName)
        {
            // Sets the indicator on the named item of the "Text" toolbar to transparent, the look
            // used when no text annotation is selected.
            var textToolbar = this.GetToolbar("Text");
            var toolbarItem = textToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == toolbarName);

            if (toolbarItem?.View is IconToolBarItem iconToolBarItem)
            {
                iconToolBarItem.SetSelectedColor(Colors.Transparent);
            }
        }

        /// <summary>
        /// Occurs when the header toolbar item is tapped.
        /// </summary>
        /// <param name="toolbarItem">Defines the toolbar item.</param>
        private void OnHeaderToolbarItemTapped(SfToolbarItem toolbarItem, bool hasSubToolbar, ref bool isShow)
        {
            if (toolbarActions == null)
            {
                return;
            }

            // A header item with sub toolbars only opens or closes them; its editor action is not
            // run.
            if (hasSubToolbar)
            {
                ShowSubToolbar(toolbarItem, out isShow);
            }
            else
            {
                switch (toolbarItem.Name)
                {
                    case "Browse":
                        toolbarActions.ShowImagePicker();
                        break;
                    case "Undo":
                        toolbarActions.Undo();
                        break;
                    case "Redo":
                        toolbarActions.Redo();
                        break;
                    case "ZoomOut":
                        // Each tap zooms by 0.5 from the current level, for example 2.0 to 1.5;
                        // the icons' enabled states are refreshed separately by
                        // EnableDisableZoomIcons.
                        toolbarActions.ZoomTo(toolbarActions.GetCurrentZoomLevel() - 0.5);
                        break;
                    case "ZoomIn":
                        toolbarActions.ZoomTo(toolbarActions.GetCurrentZoomLevel() + 0.5);
                        break;
                    case "Reset":
                        toolbarActions.Reset();
                        break;
                    case "Save":
                        toolbarActions.Save();
                        break;
                    case "SaveEdit":
                        toolbarActions.SaveEdit();
                        break;
                }
            }
        }

        /// <summary>
        /// Occurs when the crop toolbar item is tapped.
        /// </summary>
        /// <param name="toolbarItem">Defines the toolbar item.</param>
        /// <param name="hasSubToolbar">Define whether the toolbar has sub toolbars.</param>
        /// <param name="isShow">Defines whether to show the toolbar or not.</param>
        private void OnCropToolbarItemTapped(SfToolbarItem toolbarItem, bool hasSubToolbar, ref bool isShow)
        {
            if (toolbarActions == null)
            {
                return;
            }

            switch (toolbarItem.Name)
            {
                // Crop toggles its sub toolbars; closing them also hides the header tick view.
                case "Crop":
                    if (!ToolbarHelper.IsIconSelected(toolbarItem))
                    {
                        if (hasSubToolbar)
                        {
                            SetMainToolbarVisibility();
                            ShowToolbar(toolbarItem);
                        }

                        // isShow is set even when Crop has no sub toolbars, so the icon still
                        // shows as selected.
                        isShow = true;
                    }
                    else
                    {
                        if (hasSubToolbar)
                        {
                            headerActions?.ShowTickView(false);
                            HideToolbar(toolbarItem);
                        }

                        ResetSelectedToolbarItem();
                    }

                    // Showing or hiding the crop sub toolbars changes the size GetToolbarSize
                    // reports, so the editor is measured again.
                    imageEditorInfo.InvalidateMeasure();
                    break;
                case "custom":
                case "original":
                case "ellipse":
                case "circle":
                case "square":
                    if (hasSubToolbar)
                    {
                        ShowSubToolbar(toolbarItem, out isShow);
                    }
                    else
                    {
                        // GetCropType turns the item name into a crop type; the tick view lets the
                        // user confirm or cancel the crop.
                        toolbarActions.Crop(ToolbarHelper.GetCropType(toolbarItem.Name));
                        headerActions?.ShowTickView(true);
                        isShow = true;
                    }

                    break;
                case "3:1":
                    if (hasSubToolbar)
                    {
                        ShowSubToolbar(toolbarItem, out isShow);
                    }
                    else
                    {
                        // Fixed ratios are passed as a Point of width and height, here 3 by 1.
                        toolbarActions.Crop(aspectRatio: new Point(3, 1));
                        headerActions?.ShowTickView(true);
                        isShow = true;
                    }

                    break;
                case "3:2":
                    if (hasSubToolbar)
                    {
                        ShowSubToolbar(toolbarItem, out isShow);
                    }
                    else
                    {
                        toolbarActions.Crop(aspectRatio: new Point(3, 2));
                        headerActions?.ShowTickView(true);
                        isShow = true;
                    }

                    break;
                case "4:3":
                    if (hasSubToolbar)
                    {
                        ShowSubToolbar(toolbarItem, out isShow);
                    }
                    else
                    {
                        toolbarActions.Crop(aspectRatio: new Point(4, 3));
                        headerActions?.ShowTickView(true);
                        isShow = true;
                    }

                    break;
                case "5:4":
                    if (hasSubToolbar)
                    {
                        ShowSubToolbar(toolbarItem, out isShow);
                    }
                    else
                    {
                        toolbarActions.Crop(aspectRatio: new Point(5, 4));
                        headerActions?.ShowTickView(true);
                        isShow = true;
                    }

                    break;
                case "7:5":
                    if (hasSubToolbar)
                    {
                        ShowSubToolbar(toolbarItem, out isShow);
                    }
                    else
                    {
                        toolbarActions.Crop(aspectRatio: new Point(7, 5));
                        headerActions?.ShowTickView(true);
                        isShow = true;
                    }

                    break;
                case "16:9":
                    if (hasSubToolbar)
                    {
                        ShowSubToolbar(toolbarItem, out isShow);
                    }
                    else
                    {
                        toolbarActions.Crop(aspectRatio: new Point(16, 9));
                        headerActions?.ShowTickView(true);
                        isShow = true;
                    }

                    break;
                case "Rotate":
                    if (hasSubToolbar)
                    {
                        ShowSubToolbar(toolbarItem, out isShow);
                    }
                    else
                    {
                        // Rotate and the two flips act at once, with no tick view.
                        toolbarActions.RotateImage();
                    }

                    break;
                case "FlipHorizontal":
                    if (hasSubToolbar)
                    {
                        ShowSubToolbar(toolbarItem, out isShow);
                    }
                    else
                    {
                        toolbarActions.FlipImage(ImageFlipDirection.Horizontal);
                    }

                    break;
                case "FlipVertical":
                    if (hasSubToolbar)
                    {
                        ShowSubToolbar(toolbarItem, out isShow);
                    }
                    else
                    {
                        toolbarActions.FlipImage(ImageFlipDirection.Vertical);
                    }

                    break;
            }
        }

        /// <summary>
        /// Occurs when the shape toolbar item is tapped.
        /// </summary>
        /// <param name="toolbarItem">Defines the toolbar item.</param>
        /// <param name="hasSubToolbar">Define whether the toolbar has sub toolbars.</param>
        /// <param name="isShow">Defines whether to show the toolbar or not.</param>
        /// <param name="updateSelection">Defines whether the tapped item has a shape.</param>
        private void OnShapeToolbarItemTapped(SfToolbarItem toolbarItem, bool hasSubToolbar, ref bool isShow, ref bool updateSelection)
        {
            if (toolbarActions == null)
            {
                return;
            }

            switch (toolbarItem.Name)
            {
                // Shape opens its sub toolbars; a second tap returns to the main toolbar instead
                // of closing just this panel.
                case "Shape":
                    if (hasSubToolbar)
                    {
                        if (!ToolbarHelper.IsIconSelected(toolbarItem))
                        {
                            ShowToolbar(toolbarItem);
                            isShow = true;
                        }
                        else
                        {
                            SetMainToolbarVisibility();
                        }
                    }

                    break;
                case "Rectangle":
                case "Circle":
                case "Arrow":
                case "Line":
                case "Dotted":
                case "DoubleArrow":
                case "DottedArrow":
                case "DottedDoubleArrow":
                case "Polygon":
                case "Polyline":
                    // Adds a new shape with default settings (null); the shape's property panel
                    // appears when UpdateSelectedAnnotation receives it.
                    this.toolbarActions.AddShape(ToolbarHelper.GetAnnotationShape(toolbarItem.Name), null);
                    break;
                case "ShapeStrokeThickness":
                    if (hasSubToolbar)
                    {
                        if (!ToolbarHelper.IsIconSelected(toolbarItem))
                        {
                            // Closes the sibling panels under ShapeProperty, then loads the
                            // selected shape's thickness into the slider before showing it.
                            this.HideSubToolbars("ShapeProperty", toolbarItem.Name);
                            this.OnStrokeThicknessTapped(toolbarItem.Name);
                            ShowToolbar(toolbarItem);
                            isShow = true;
                        }
                        else
                        {
                            this.HideToolbar(toolbarItem);
                            this.ResetSelectedToolbarItem();
                        }
                    }

                    break;
                case "ShapeStrokeColor":
                    if (hasSubToolbar)
                    {
                        if (!ToolbarHelper.IsIconSelected(toolbarItem))
                        {
                            this.HideSubToolbars("ShapeProperty", toolbarItem.Name);
                            this.ShowToolbar(toolbarItem);
                            isShow = true;
                        }
                        else
                        {
                            this.HideToolbar(toolbarItem);
                            this.ResetSelectedToolbarItem();
                        }
                    }

                    break;
                case "ShapeFill":
                case "ShapeStroke":
                    if (hasSubToolbar)
                    {
                        this.ShowSubToolbar(toolbarItem, out isShow);
                    }
                    else
                    {
                        // ShapeFill sets IsFilled true and ShapeStroke sets it false;
                        // ChangeFillRectSelection then flips the two icons and disables thickness
                        // while filled.
                        var value = toolbarItem.Name == "ShapeFill";
                        this.UpdateSelectedAnnotationProperty(ImageEditorShapeSettings.IsFilledProperty.PropertyName, value);
                        this.ChangeFillRectSelection(toolbarItem.Name == "ShapeFill");
                        updateSelection = false;
                    }

                    break;
            }
        }

        /// <summary>
        /// Occurs when the text toolbar item is tapped.
        /// </summary>
        /// <param name="toolbarItem">Defines the toolbar item.</param>
        /// <param name="hasSubToolbar">Define whether the toolbar has sub toolbars.</param>
        /// <param name="isShow">Defines whether to show the toolbar or not.</param>
        /// <param name="updateSelection">Defines whether the tapped item has a shape.</param>
        private void OnTextToolbarItemTapped(SfToolbarItem toolbarItem, bool hasSubToolbar, ref bool isShow, ref bool updateSelection)
        {
            if (toolbarActions == null)
            {
                return;
            }

            switch (toolbarItem.Name)
            {
                case "Text":
                    if (hasSubToolbar)
                    {
                        if (!ToolbarHelper.IsIconSelected(toolbarItem))
                        {
                            // Text opens its panel with Delete disabled, because no text
                            // annotation is selected yet.
                            this.SetMainToolbarVisibility();
                            ShowToolbar(toolbarItem);
                            EnableDeleteButton(false);
                        }
                        else
                        {
                            HideToolbar(toolbarItem);
                            ResetSelectedToolbarItem();
                        }
                    }

                    break;
                case "AddText":
                    if (hasSubToolbar)
                    {
                        this.ShowSubToolbar(toolbarItem, out isShow);
                    }
                    else
                    {
                        // Adds a text annotation with empty content.
                        toolbarActions.AddText(string.Empty);
                    }

                    break;
                case "FontFamily":
                case "TextAlignment":
                case "FontAttributes":
                case "TextColor":
                    if (hasSubToolbar)
                    {
                        if (!ToolbarHelper.IsIconSelected(toolbarItem))
                        {
                            // Only one text property panel is open at a time: the siblings are
                            // closed before this one opens.
                            this.HideSubToolbars("Text", toolbarItem.Name);
                            this.ShowToolbar(toolbarItem);
                            isShow = true;
                        }
                        else
                        {
                            this.HideToolbar(toolbarItem);
                            this.ResetSelectedToolbarItem();
                        }
                    }

                    break;
                case "TextBackground":
                    if (hasSubToolbar)
                    {
                        // The siblings are closed before the selection check, so they close on
                        // both the opening and the closing tap.
                        this.HideSubToolbars("Text", toolbarItem.Name);
                        if (!ToolbarHelper.IsIconSelected(toolbarItem))
                        {
                            this.ShowToolbar(toolbarItem);
                            isShow = true;
                        }
                        else
                        {
                            this.HideToolbar(toolbarItem);
                            this.ResetSelectedToolbarItem();
                        }
                    }

                    break;
                case "Start":
                    if (hasSubToolbar)
                    {
                        this.ShowSubToolbar(toolbarItem, out isShow);
                    }
                    else
                    {
                        // Applies the alignment to the selected annotation, then marks it selected
                        // among Start, Center and End.
                        this.UpdateSelectedAnnotationProperty(ImageEditorTextSettings.TextAlignmentProperty.PropertyName, TextAlignment.Start);
                        this.SetTextAlignmentSelection(toolbarItem.Name);
                    }

                    break;
                case "Center":
                    if (hasSubToolbar)
                    {
                        this.ShowSubToolbar(toolbarItem, out isShow);
                    }
                    else
                    {
                        this.UpdateSelectedAnnotationProperty(ImageEditorTextSettings.TextAlignmentProperty.PropertyName, TextAlignment.Center);
                        this.SetTextAlignmentSelection(toolbarItem.Name);
                    }

                    break;
                case "End":
                    if (hasSubToolbar)
                    {
                        this.ShowSubToolbar(toolbarItem, out isShow);
                    }
                    else
                    {
                        this.UpdateSelectedAnnotationProperty(ImageEditorTextSettings.TextAlignmentProperty.PropertyName, TextAlignment.End);
                        this.SetTextAlignmentSelection(toolbarItem.Name);
                    }

                    break;
                case "DefaultText":
                case "Handlee":
                case "PinyonScript":
                case "KaushanScript":
                case "Boogaloo":
                    if (hasSubToolbar)
                    {
                        this.ShowSubToolbar(toolbarItem, out isShow);
                    }
                    else
                    {
                        // The item name itself is used as the font family value;
                        // FontFamilySelection later maps an empty family to DefaultText.
                        this.UpdateSelectedAnnotationProperty(ImageEditorTextStyle.FontFamilyProperty.PropertyName, toolbarItem.Name);
                        this.FontFamilySelection(toolbarItem.Name);
                    }

                    break;
                case "Bold":
                case "Italic":
                    if (hasSubToolbar)
                    {
                        this.ShowSubToolbar(toolbarItem, out isShow);
                    }
                    else
                    {
                        // Bold and Italic toggle independently, so their selection is handled in
                        // OnTextFontAttributeTapped.
                        this.OnTextFontAttributeTapped(toolbarItem);
                        updateSelection = false;
                    }

                    break;
            }
        }

        /// <summary>
        /// Occurs when the pen toolbar item is tapped.
        /// </summary>
        /// <param name="toolbarItem">Defines the toolbar item.</param>
        /// <param name="hasSubToolbar">Define whether the toolbar has sub toolbars.</param>
        /// <param name="isShow">Defines whether to show the toolbar or not.</param>
        private void OnPenToolbarItemTapped(SfToolbarItem toolbarItem, bool hasSubToolbar, ref bool isShow)
        {
            if (toolbarActions == null)
            {
                return;
            }

            switch (toolbarItem.Name)
            {
                case "Pen":
                    // Starts freehand drawing with the pen's default settings.
                    toolbarActions.AddShape(AnnotationShape.Pen);
                    break;
                case "PenStrokeThickness":
                    if (hasSubToolbar)
                    {
                        if (!ToolbarHelper.IsIconSelected(toolbarItem))
                        {
                            // Pen thickness and colour panels close each other, like the shape
                            // ones, and thickness is synced from the selected stroke first.
                            this.HideSubToolbars("Pen", toolbarItem.Name);
                            this.OnStrokeThicknessTapped(toolbarItem.Name);
                            this.ShowToolbar(toolbarItem);
                            isShow = true;
                        }
                        else
                        {
                            this.HideToolbar(toolbarItem);
                            this.ResetSelectedToolbarItem();
                        }
                    }

                    break;
                case "PenStrokeColor":
                    if (hasSubToolbar)
                    {
                        if (!ToolbarHelper.IsIconSelected(toolbarItem))
                        {
                            this.HideSubToolbars("Pen", toolbarItem.Name);
                            this.ShowToolbar(toolbarItem);
                            isShow = true;
                        }
                        else
                        {
                            this.HideToolbar(toolbarItem);
                            this.ResetSelectedToolbarItem();
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Show or hide the sub toolbar based on curent state.
        /// </summary>
        /// <param name="toolbarItem">Defines the toolbar item.</param>
        /// <param name="isShow">Defines the current state.</param>
        private void ShowSubToolbar(SfToolbarItem toolbarItem, out bool isShow)
        {
            // Toggles the item's sub toolbars by the icon's current selection; isShow is always
            // set, so callers can pass it straight on.
            if (!ToolbarHelper.IsIconSelected(toolbarItem))
            {
                this.ShowToolbar(toolbarItem);
                isShow = true;
            }
            else
            {
                this.HideToolbar(toolbarItem);
                this.ResetSelectedToolbarItem();
                isShow = false;
            }
        }

        /// <summary>
        /// Handle the opacity icon tapped.
        /// </summary>
        /// <param name="toolbarItem">Defines the toolbar item.</param>
        private void OnOpacityIconTapped(SfToolbarItem toolbarItem)
        {
            // Only icon views can act as opacity toggles; anything else is ignored.
            if (toolbarItem.View == null || !(toolbarItem.View is IconToolBarItem iconToolBarItem))
            {
                return;
            }

            // The icon's own IsSelected tracks whether its slider toolbar is open.
            if (iconToolBarItem.IsSelected)
            {
                iconToolBarItem.IsSelected = false;
                this.HideToolbar(toolbarItem);
            }
            else
            {
                iconToolBarItem.IsSelected = true;
                this.ShowToolbar(toolbarItem);
                // With no annotation selected, the slider keeps its last value.
                if (selectedAnnotationSettings == null)
                {
                    return;
                }

                // The slider toolbar has the same name as the opacity item, for example
                // "TextColorOpacity".
                var toolbar = this.GetToolbar(toolbarItem.Name);
                var slider = ToolbarHelper.GetSliderToolbar(toolbar, null);
                if (slider != null)
                {
                    if (toolbarItem.Name == "TextColorOpacity")
                    {
                        // Text colour opacity is the alpha of the text colour itself, and this
                        // cast expects a text annotation to be selected; every other opacity uses
                        // the settings' Opacity.
                        var opacity = ((ImageEditorTextSettings)selectedAnnotationSettings).TextStyle.TextColor.Alpha;
                        slider.Slider.Value = opacity;
                    }
                    else
                    {
                        slider.Slider.Value = selectedAnnotationSettings.Opacity;
                    }
                }
            }
        }

        /// <summary>
        /// Handle the text font attribute changes.
        /// </summary>
        /// <param name="toolbarItem">Defines the toolbar item.</param>
        private void OnTextFontAttributeTapped(SfToolbarItem toolbarItem)
        {
            var toolbar = this.GetToolbar("FontAttributes");
            if (toolbar != null && toolbar.Items != null)
            {
                FontAttributes? fontAttributes = null;
                // Builds the combined attributes from both icons after toggling only the tapped
                // one. With Bold already on, tapping Italic gives Bold | Italic; with both off,
                // GetValueOrDefault gives None.
                foreach (var item in toolbar.Items.OfType<SfToolbarItem>())
                {
                    if (item.View == null || !(item.View is IconToolBarItem iconToolBarItem))
                    {
                        continue;
                    }

                    switch (item.Name)
                    {
                        case "Bold":
                            iconToolBarItem.IsSelected = item.Name == toolbarItem.Name ? !iconToolBarItem.IsSelected : iconToolBarItem.IsSelected;
                            if (iconToolBarItem.IsSelected)
                            {
                                fontAttributes = FontAttributes.Bold;
                            }

                            break;
                        case "Italic":
                            iconToolBarItem.IsSelected = item.Name == toolbarItem.Name ? !iconToolBarItem.IsSelected : iconToolBarItem.IsSelected;
                            if (iconToolBarItem.IsSelected)
                            {
                                fontAttributes = fontAttributes == null ? FontAttributes.Italic : fontAttributes | FontAttributes.Italic;
                            }

                            break;
                    }
                }

                this.UpdateSelectedAnnotationProperty(ImageEditorTextStyle.FontAttributesProperty.PropertyName, fontAttributes.GetValueOrDefault());
            }
        }

        /// <summary>
        /// Handle the stroke thickness changes.
        /// </summary>
        /// <param name="sourceName">Defines the parent toolbar name.</param>
        private void OnStrokeThicknessTapped(string sourceName)
        {
            // Only shape and pen settings carry a stroke thickness; for text annotations the
            // slider is left alone.
            if (selectedAnnotationSettings == null || !(selectedAnnotationSettings is ImageEditorShapeSettings imageEditorShapeSettings))
            {
                return;
            }

            var toolbar = this.GetToolbar(sourceName);
            var slider = ToolbarHelper.GetSliderToolbar(toolbar, null);
            if (slider != null)
            {
                slider.Slider.Value = imageEditorShapeSettings.StrokeThickness;

                // Polygons and polylines allow thickness up to 10; every other shape allows up to
                // 20.
                bool isShape = selectedShape != null && (selectedShape.AnnotationShape == AnnotationShape.Polygon || selectedShape.AnnotationShape == AnnotationShape.Polyline);
                if (isShape)
                {
                    slider.Slider.Maximum = 10;
                }
                else
                {
                    slider.Slider.Maximum = 20;
                }
            }
        }

        /// <summary>
        /// Apply the given effect to the image.
        /// </summary>
        /// <param name="selectedItem">Defines the selected toolbar item.</param>
        /// <returns>Returns whether the  effect is applied.</returns>
        private bool ApplyEffect(SfToolbarItem selectedItem)
        {
            // Builds the shared EffectsSlider toolbar on first use, which is why it is looked up
            // only afterwards.
            this.CreateSubToolbarsItemView(selectedItem);
            var toolbar = this.GetToolbar("EffectsSlider");
            var slider = ToolbarHelper.GetSliderToolbar(toolbar, null);
            if (toolbar == null || slider == null)
            {
                return false;
            }

            var selectedEffect = ToolbarHelper.GetEffect(selectedItem.Name);

            // Picking an effect counts as an unsaved edit, with the tick view offered to confirm
            // it.
            headerActions?.ShowTickView(true);
            if (toolbarActions != null)
            {
                toolbarActions.HasUnsavedEdits = true;
            }

            // Tapping the effect whose slider is already showing closes the slider and unselects
            // the item.
            if (this.selectedEffect == selectedEffect && toolbar.IsVisible)
            {
                this.SetToolbarVisibility(toolbar, false);
                this.ResetSelectedToolbarItem();
                return false;
            }
            else
            {
                // selectedEffect changes before the slider value is restored, so a value the
                // slider reports is stored under the new effect.
                this.selectedEffect = selectedEffect;
                slider.Text = SfImageEditorResources.GetLocalizedString(selectedItem.Name);
                // The minimum is lowered to -1 before Value is restored, so a previous effect's 0
                // minimum is not in force while a negative stored value, such as -0.4 for
                // Brightness, is set.
                slider.Slider.Minimum = -1;
                slider.Slider.Value = this.GetEffectValue();
                // The editor is told an effect session has started before slider moves are allowed
                // to apply it.
                toolbarActions?.StartEffect();
                this.canApplyEffect = true;
                // Blur, Opacity and Sharpen have no negative side, so their slider starts at 0;
                // all others go down to -1.
                switch (this.selectedEffect)
                {
                    case ImageEffect.Blur:
                    case ImageEffect.Opacity:
                    case ImageEffect.Sharpen:
                        slider.Slider.Minimum = 0;
                        break;
                    default:
                        slider.Slider.Minimum = -1;
                        break;
                }

                // The slider toolbar is shown only if hidden, so switching between effects keeps
                // it in place.
                if (!toolbar.IsVisible)
                {
                    this.ShowToolbar(selectedItem);
                }

                return true;
            }
        }

        /// <summary>
        /// Create sub toolbar item
        /// </summary>
        /// <param name="item">The item</param>
        private void CreateSubToolbarsItemView(SfToolbarItem item)
        {
            SfToolbarItem toolbarItem = item;
            var toolbar = this.toolbars.Keys.FirstOrDefault(t => t.Items != null && t.Items.Contains(toolbarItem));
            var toolbariItem = this.GetImageToolbarItem(toolbarItem);
            var iconColor = imageEditorInfo.ToolbarSettings.IconColor;
            var disabledColor = imageEditorInfo.ToolbarSettings.DisabledColor;
            // Only sub toolbars without a view are built, so calling this again for the same item
            // does nothing new.
            if (toolbariItem != null && toolbariItem.SubToolbars != null)
            {
                foreach (var subToolbar in toolbariItem.SubToolbars)
                {
                    if (subToolbar.ToolbarView == null)
                    {
                        CreateSubToolbarIteams(iconColor, disabledColor, toolbariItem, subToolbar);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the currently selected toolbar item.
        /// </summary>
        private void ResetSelectedToolbarItem()
        {
            // Unselects the icon of the last tapped item, if it is an icon, and forgets the item.
            if (toolbarItem != null && toolbarItem.View is IconToolBarItem iconToolBarItem)
            {
                iconToolBarItem.IsSelected = false;
            }

            toolbarItem = null;
        }

        /// <summary>
        /// Shows the filled toolbar.
        /// </summary>
        private void ShowFilledToolbar()
        {
            // Fill applies only to closed shapes: Rectangle, Circle and Polygon.
            if (selectedShape != null && (selectedShape.AnnotationShape == AnnotationShape.Rectangle || selectedShape.AnnotationShape == AnnotationShape.Circle || selectedShape.AnnotationShape == AnnotationShape.Polygon))
            {
                this.EnableFilledItem(true);
            }
            else
            {
                this.EnableFilledItem(false);
            }
        }

        /// <summary>
        /// Enables the filled item.
        /// </summary>
        /// <param name="showFilled">To show and hide the filled item.</param>
        private void EnableFilledItem(bool showFilled)
        {
            // Fill, stroke and their separator are shown or hidden together, and only when all
            // three have views.
            var currentToolbar = this.GetToolbar("ShapeStrokeColor");
            if (currentToolbar == null)
            {
                return;
            }

            var fillItem = currentToolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(x => x.Name == "ShapeFill");
            var strokeItem = currentToolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(x => x.Name == "ShapeStroke");
            var separatorItem = currentToolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(x => x.Name == "Separator");
            if (fillItem?.View != null && strokeItem?.View != null && separatorItem?.View != null)
            {
                SetToolbarItemVisibility(fillItem, showFilled);
                SetToolbarItemVisibility(strokeItem, showFilled);
                SetToolbarItemVisibility(separatorItem, showFilled);
            }
        }

        /// <summary>
        /// Changes the fill rect color.
        /// </summary>
        /// <param name="color">Defines the color.</param>
        private void ChangeFillRectColor(Color color)
        {
            // Both fill and stroke icons show the shape's current colour; a missing fill icon
            // leaves both unchanged.
            var currentToolbar = this.GetToolbar("ShapeStrokeColor");
            if (currentToolbar == null)
            {
                return;
            }

            var fillItem = currentToolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(x => x.Name == "ShapeFill");
            var strokeItem = currentToolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(x => x.Name == "ShapeStroke");
            if (fillItem?.View is not IconToolBarItem fillRectangle)
            {
                return;
            }

            fillRectangle.IconColor = color;
            if (strokeItem?.View is not IconToolBarItem strokeRectangle)
            {
                return;
            }

            strokeRectangle.IconColor = color;
        }

        /// <summary>
        /// Update the text icon rect.
        /// </summary>
        /// <param name="color">Define the color.</param>
        private void UpdateTextIconRectColor(Color color, string toolbarName = null)
        {
            // Sets the colour indicator on the named item of the "Text" toolbar; a null name
            // matches nothing.
            var textToolbar = this.GetToolbar("Text");
            var toolbarItem = textToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == toolbarName);
            if (toolbarItem?.View is IconToolBarItem iconToolBarItem)
            {
                iconToolBarItem.SetSelectedColor(color);
            }
        }

        /// <summary>
        /// Changes the fill selection.
        /// </summary>
        /// <param name="isChecked">To determine whether it has fill property.</param>
        private void ChangeFillRectSelection(bool isChecked, Color color = null)
        {
            var currentToolbar = this.GetToolbar("ShapeStrokeColor");
            if (currentToolbar == null)
            {
                return;
            }

            // Exactly one of fill and stroke is selected: fill when isChecked, stroke otherwise.
            var fillItem = currentToolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(x => x.Name == "ShapeFill");
            if (fillItem?.View is IconToolBarItem fillItemView)
            {
                fillItemView.IsSelected = isChecked;
            }

            var strokeItem = currentToolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(x => x.Name == "ShapeStroke");
            if (strokeItem?.View is IconToolBarItem strokeItemView)
            {
                strokeItemView.IsSelected = !isChecked;
            }

            // A filled shape has no outline, so stroke thickness is disabled while fill is on.
            this.EnableStrokeThicknessItem(!isChecked);
            // Swatch selection is updated only when a colour is given.
            if (color == null)
            {
                return;
            }

            this.ChangeStrokeColor(color, "ShapeStrokeColor");
        }

        /// <summary>
        /// Changes the stroke color.
        /// </summary>
        /// <param name="color">Defines the color.</param>
        private void ChangeStrokeColor(Color color, string toolbarNameValue)
        {
            string toolBarName = toolbarNameValue;
            var toolbar = this.GetToolbar(toolBarName);
            if (toolbar == null || toolbar.Items == null)
            {
                return;
            }

            // Swatches are compared by fully opaque colour, so a half-transparent red still
            // selects the red swatch.
            color = ImageHelper.GetColorWithAlpha(color, 1);
            foreach (var item in toolbar.Items.OfType<SfToolbarItem>())
            {
                // Only colour swatches take part; opacity icons also count as swatches, so they
                // are skipped by name.
                if (item.View == null || item.View is not IconToolBarItem iconToolBarItem || !iconToolBarItem.IsColorIcon || item.Name.Contains("Opacity"))
                {
                    continue;
                }

                if (iconToolBarItem.IconColor.Equals(color))
                {
                    iconToolBarItem.IsSelected = true;
                }
                else
                {
                    iconToolBarItem.IsSelected = false;
                }
            }

            var textToolbar = this.GetToolbar("Text");
            if (textToolbar == null)
            {
                return;
            }

            // The text toolbar's TextColor or TextBackground item shows the actual colour, alpha
            // included, when a text annotation is selected.
            var textItem = textToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == toolBarName);
            if (textItem?.View is IconToolBarItem fontItem && selectedAnnotationSettings is ImageEditorTextSettings textSettings)
            {
                Color textColor = null;
                if (toolBarName == "TextColor")
                {
                    textColor = textSettings.TextStyle.TextColor;
                }
                else
                {
                    // The background indicator combines the background brush's colour with the
                    // annotation's Opacity.
                    textColor = ImageHelper.GetColorWithAlpha(ImageHelper.BrushToColorConverter(textSettings.Background), textSettings.Opacity);
                }

                fontItem.SetSelectedColor(textColor);
            }
        }

        /// <summary>
        /// Selection for font family type.
        /// </summary>
        /// <param name="fontFamilyValue">Defines the font style.</param>
        private void FontFamilySelection(string fontFamilyValue)
        {
            var toolbar = this.GetToolbar("FontFamily");
            if (toolbar == null || toolbar.Items == null)
            {
                return;
            }

            foreach (var item in toolbar.Items.OfType<SfToolbarItem>())
            {
                if (item.View == null || !(item.View is IconToolBarItem iconToolBarItem))
                {
                    continue;
                }

                // An empty or null family selects the DefaultText item; exactly one matching item
                // ends up selected.
                if (item.Name == fontFamilyValue || (string.IsNullOrEmpty(fontFamilyValue) && item.Name == "DefaultText"))
                {
                    iconToolBarItem.IsSelected = true;
                }
                else
                {
                    iconToolBarItem.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Update the text alignment selection.
        /// </summary>
        /// <param name="textAlignmentValue">Define the text alignment.</param>
        private void SetTextAlignmentSelection(string textAlignmentValue)
        {
            var toolbar = this.GetToolbar("TextAlignment");
            if (toolbar == null || toolbar.Items == null)
            {
                return;
            }

            foreach (var item in toolbar.Items.OfType<SfToolbarItem>())
            {
                if (item.View == null || !(item.View is IconToolBarItem iconToolBarItem))
                {
                    continue;
                }

                // Exactly one alignment item is selected: the one whose name equals the value.
                if (item.Name == textAlignmentValue)
                {
                    iconToolBarItem.IsSelected = true;
                }
                else
                {
                    iconToolBarItem.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Update the font attribute selection.
        /// </summary>
        /// <param name="fontAttribute">Define the font attribute.</param>
        private void FontAttributesSelection(FontAttributes? fontAttribute = null)
        {
            var toolbar = this.GetToolbar("FontAttributes");
            if (toolbar == null || toolbar.Items == null)
            {
                return;
            }

            foreach (var item in toolbar.Items.OfType<SfToolbarItem>())
            {
                if (item.View == null || !(item.View is IconToolBarItem iconToolBarItem))
                {
                    continue;
                }

                switch (item.Name)
                {
                    case "Bold":
                        // Each icon follows its own flag, so Bold | Italic selects both and null
                        // or None selects neither.
                        iconToolBarItem.IsSelected = (fontAttribute.HasValue && fontAttribute.Value.HasFlag(FontAttributes.Bold)) ? true : false;
                        break;
                    case "Italic":
                        iconToolBarItem.IsSelected = (fontAttribute.HasValue && fontAttribute.Value.HasFlag(FontAttributes.Italic)) ? true : false;
                        break;
                }
            }
        }

        /// <summary>
        /// Enables or disables the stroke thickness slider toolbar.
        /// </summary>
        /// <param name="isEnabled">Defines whether to enable or disable the stroke thinckess slider toolbar.</param>
        private void EnableStrokeThicknessItem(bool isEnabled)
        {
            // Looks up the ShapeStrokeThickness item by name; a layout without it is left
            // unchanged.
            var toolbar = this.GetToolbarItem("ShapeStrokeThickness");
            if (toolbar != null)
            {
                this.SetToolbarItemEnableState(toolbar, isEnabled);
            }
        }

        /// <summary>
        /// Sets the annotation color.
        /// </summary>
        /// <param name="toolbarItem">Defines the color value.</param>
        private void SetAnnotationColor(SfToolbarItem toolbarItem)
        {
            var item = this.GetImageToolbarItem(toolbarItem);
            var color = item?.Color;
            // Only items that carry a Color can recolour an annotation.
            if (item == null || color == null)
            {
                return;
            }

            SfToolbar toolbar = null;
            var propertyName = string.Empty;
            // Shapes other than pen strokes use the ShapeStrokeColor swatches; pen strokes use
            // PenStrokeColor.
            if (selectedAnnotationSettings is ImageEditorShapeSettings)
            {
                if (selectedShape?.AnnotationShape != AnnotationShape.Pen)
                {
                    toolbar = this.GetToolbar("ShapeStrokeColor");
                }
                else
                {
                    toolbar = this.GetToolbar("PenStrokeColor");
                }

                propertyName = ImageEditorShapeSettings.ColorProperty.PropertyName;
                // The fill and stroke icons take the new colour right away.
                this.ChangeFillRectColor(color);
            }
            else if (selectedAnnotationSettings is ImageEditorTextSettings textSettings)
            {
                // For text, the open TextColor or TextBackground panel decides what is recoloured;
                // with no panel open nothing changes.
                if (this.toolbarItem == null)
                {
                    return;
                }

                toolbar = this.GetToolbar(this.toolbarItem.Name);
                double alpha;

                // The text's current alpha is kept. With a text colour alpha of 0.6, tapping blue
                // applies blue at 0.6.
                if (this.toolbarItem?.Name == "TextBackground")
                {
                    propertyName = ImageEditorTextSettings.BackgroundProperty.PropertyName;
                    alpha = textSettings.Opacity;
                }
                else
                {
                    propertyName = ImageEditorTextStyle.TextColorProperty.PropertyName;
                    alpha = textSettings.TextStyle.TextColor.Alpha;
                }

                color = ImageHelper.GetColorWithAlpha(color, alpha);
                this.UpdateTextIconRectColor(color, this.toolbarItem?.Name);
            }

            // With no annotation selected, the property name stays empty and the update does
            // nothing, because selectedShape is null.
            this.UpdateSelectedAnnotationProperty(propertyName, color);
            // Swatches are then compared without alpha, so the tapped swatch is selected even when
            // the applied colour is partly transparent.
            color = ImageHelper.GetColorWithAlpha(color, 1);
            if (toolbar != null && toolbar.Items != null)
            {
                foreach (var toolbarViewItem in toolbar.Items.OfType<SfToolbarItem>())
                {
                    // Transparent swatches are opacity icons and keep their own selection state.
                    if (toolbarViewItem.View is IconToolBarItem iconToolBarItem && iconToolBarItem.IsColorIcon && iconToolBarItem.IconColor != Colors.Transparent)
                    {
                        iconToolBarItem.IsSelected = iconToolBarItem.IconColor.Equals(color) ? true : false;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the selected annotation.
        /// </summary>
        /// <param name="propertyName">Defines the property name of the settings.</param>
        /// <param name="value">Defines the value.</param>
        private void UpdateSelectedAnnotationProperty(string propertyName, object value)
        {
            // Changes go through the selected annotation view, which does nothing when none is
            // selected.
            selectedShape?.UpdateAnnotationSettingsChange(propertyName, value);
        }

        /// <summary>
        /// Occurs when a value has been changed as the result of user interaction.
        /// </summary>
        /// <param name="sender">Defines the Slider instance.</param>
        /// <param name="e">Defines the event argument of this event.</param>
        private void OnSliderValueChanged(object sender, SliderValueChangedEventArgs e)
        {
            // Finds which slider moved by searching each named slider toolbar for the sender; each
            // branch handles one slider type.
            if (ToolbarHelper.GetSliderToolbar(this.GetToolbar("ShapeStrokeThickness"), sender as SfSlider) != null ||
                    ToolbarHelper.GetSliderToolbar(this.GetToolbar("PenStrokeThickness"), sender as SfSlider) != null)
            {
                // Shape and pen thickness both set StrokeThickness on the selected annotation.
                this.UpdateSelectedAnnotationProperty(ImageEditorShapeSettings.StrokeThicknessProperty.PropertyName, e.NewValue);
            }
            else if (ToolbarHelper.GetSliderToolbar(this.GetToolbar("EffectsSlider"), sender as SfSlider) != null)
            {
                // The effect is applied only after ApplyEffect has armed it; the value is always
                // stored, so switching to another effect and back restores the slider.
                if (this.canApplyEffect)
                {
                    toolbarActions?.ApplyEffect(selectedEffect, (double)e.NewValue);
                }

                if (this.effectValue != null)
                {
                    if (this.effectValue.ContainsKey(selectedEffect))
                    {
                        this.effectValue[selectedEffect] = (double)e.NewValue;
                    }
                }
            }
            else if (ToolbarHelper.GetSliderToolbar(this.GetToolbar("ShapeStrokeOpacity"), sender as SfSlider) != null ||
                     ToolbarHelper.GetSliderToolbar(this.GetToolbar("PenStrokeOpacity"), sender as SfSlider) != null)
            {
                this.UpdateSelectedAnnotationProperty(ImageEditorAnnotationSettings.OpacityProperty.PropertyName, e.NewValue);
            }
            else if (ToolbarHelper.GetSliderToolbar(this.GetToolbar("TextColorOpacity"), sender as SfSlider) != null)
            {
                // Text colour opacity rewrites the alpha of the text colour and updates the
                // indicator on the Text toolbar.
                var selectedAnnotation = selectedAnnotationSettings as ImageEditorTextSettings;
                if (selectedAnnotation != null)
                {
                    var color = ImageHelper.GetColorWithAlpha(selectedAnnotation.TextStyle.TextColor, e.NewValue);
                    this.UpdateSelectedAnnotationProperty(ImageEditorTextStyle.TextColorProperty.PropertyName, color);
                    var textToolbar = this.GetToolbar("Text");
                    if (textToolbar == null)
                    {
                        return;
                    }

                    var toolbarItem = textToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "TextColor");
                    if (toolbarItem?.View is IconToolBarItem iconToolBarItem)
                    {
                        iconToolBarItem.SetSelectedColor(color);
                    }
                }
            }
            else if (ToolbarHelper.GetSliderToolbar(this.GetToolbar("TextBackgroundOpacity"), sender as SfSlider) != null)
            {
                // Text background opacity uses the annotation's Opacity property, and the
                // indicator shows the background colour at that alpha.
                this.UpdateSelectedAnnotationProperty(ImageEditorAnnotationSettings.OpacityProperty.PropertyName, e.NewValue);
                var textToolbar = this.GetToolbar("Text");
                if (textToolbar == null)
                {
                    return;
                }

                var toolbarItem = textToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "TextBackground");
                if (toolbarItem?.View is IconToolBarItem iconToolBarItem && selectedAnnotationSettings is ImageEditorTextSettings textSettings)
                {
                    var color = ImageHelper.GetColorWithAlpha(ImageHelper.BrushToColorConverter(textSettings.Background), e.NewValue);
                    iconToolBarItem.SetSelectedColor(color);
                }
            }
        }

        /// <summary>
        /// Hide all the toolbar exist in the container.
        /// </summary>
        private void HideAllToolbar()
        {
            // Hides every registered toolbar, including the main one, then clears the grid
            // definitions and effect state.
            foreach (var item in toolbars.Keys)
            {
                this.SetToolbarVisibility(item, false);
            }

            this.ResetLayout();
        }

        /// <summary>
        /// Sets the main toolbar visibility.
        /// </summary>
        private void SetMainToolbarVisibility()
        {
            // Only the single-toolbar layout has a main toolbar; group layouts are left as they
            // are.
            if (!toolbars.Keys.Any(i => i.Name == "MainToolbar"))
            {
                return;
            }

            foreach (var toolbar in toolbars.Keys)
            {
                if (toolbar.Name == "MainToolbar")
                {
                    // The main toolbar's item selection, and that of all its sub toolbars, is
                    // cleared before it is shown.
                    this.ResetItemSelection(toolbar);
                    this.SetToolbarVisibility(toolbar, true);
                }
                else
                {
                    this.SetToolbarVisibility(toolbar, false);
                }
            }

            this.ResetLayout();
        }

        /// <summary>
        /// Resets the toolbar layout.
        /// </summary>
        private void ResetLayout()
        {
            // Clearing the definitions leaves one implicit row and column until ShowToolbar builds
            // them again; effect values and selection are reset as well.
            this.RowDefinitions.Clear();
            this.ColumnDefinitions.Clear();
            this.selectedEffect = ImageEffect.None;
            this.LoadEffectValues();
            this.ResetSelectedToolbarItem();
        }

        /// <summary>
        /// Set visibility for the required toolbar.
        /// </summary>
        /// <param name="name">Defines the name of the toolbar</param>
        /// <param name="isVisible">Defines whether to hide or show the toolbar.</param>
        private void SetToolbarVisibility(string name, bool isVisible = true)
        {
            // A toolbar with this name is toggled directly; otherwise, when showing, the sub
            // toolbars of the item with this name are opened.
            var toolbar = this.GetToolbar(name);
            if (toolbar != null)
            {
                this.SetToolbarVisibility(toolbar, isVisible);
            }
            else
            {
                if (isVisible)
                {
                    var item = this.GetToolbarItem(name);
                    if (item != null)
                    {
                        this.ShowToolbar(item);
                    }
                }
            }
        }

        /// <summary>
        /// Hide the sub toolbars.
        /// </summary>
        /// <param name="parentToolbarName">Defines the sub toolbar.</param>
        /// <param name="currentToolbarName">Defines the current sub toolbar.</param>
        private void HideSubToolbars(string parentToolbarName, string currentToolbarName)
        {
            // Closes every sub toolbar under the parent's items except the one named
            // currentToolbarName.
            var toolbar = this.GetToolbar(parentToolbarName);
            if (toolbar == null || toolbar.Items == null)
            {
                return;
            }

            foreach (var toolbarItem in toolbar.Items.OfType<SfToolbarItem>())
            {
                var item = this.GetImageToolbarItem(toolbarItem);
                if (item?.SubToolbars != null && item.SubToolbars.Count > 0)
                {
                    this.HideSubToolbar(currentToolbarName, item);
                }
            }
        }

        /// <summary>
        /// Hide the sub toolbar.
        /// </summary>
        /// <param name="name">Defines the sub toolbar item name.</param>
        /// <param name="item">Defines the sub toolbar item.</param>
        private void HideSubToolbar(string name, ImageEditorToolbarItem item)
        {
            // Recurses into nested items. An empty name hides every sub toolbar in the tree, and
            // opacity icons are unselected along the way.
            foreach (var subToolbar in item.SubToolbars)
            {
                if (subToolbar.Name != name)
                {
                    this.SetToolbarVisibility(subToolbar.ToolbarView, false);
                }

                if (subToolbar.ToolbarItems != null && subToolbar.ToolbarItems.Count > 0)
                {
                    var subToolbarItems = subToolbar.ToolbarItems.OfType<ImageEditorToolbarItem>();
                    foreach (var subToolbarItem in subToolbarItems)
                    {
                        this.HideSubToolbar(name, subToolbarItem);
                        if (subToolbarItem.Name.Contains("Opacity") && subToolbarItem.View is IconToolBarItem iconToolBarItem)
                        {
                            iconToolBarItem.IsSelected = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Show the given toolbar.
        /// </summary>
        /// <param name="toolBarItem">Define the toolbar item.</param>
        private void ShowToolbar(SfToolbarItem toolBarItem)
        {
            SfToolbarItem toolbarItem = toolBarItem;
            // Builds any missing sub toolbar views before they are placed in the grid.
            CreateSubToolbarsItemView(toolbarItem);
            var currentToolbarView = this.toolbars.Keys.FirstOrDefault(t => t.Items != null && t.Items.Contains(toolbarItem));
            int currentRow;
            int currentColumn;
            // A split toolbar is on screen as its stack layout, so its row and column are read
            // from the stack.
            if (currentToolbarView != null && customLayouts.ContainsKey(currentToolbarView))
            {
                currentRow = Grid.GetRow(customLayouts[currentToolbarView]);
                currentColumn = Grid.GetColumn(customLayouts[currentToolbarView]);
            }
            else
            {
                currentRow = Grid.GetRow(currentToolbarView);
                currentColumn = Grid.GetColumn(currentToolbarView);
            }

            var item = this.GetImageToolbarItem(toolbarItem);
            // Nothing is shown when the tapped item's toolbar or its description is unknown.
            if (currentToolbarView == null || item == null)
            {
                return;
            }

            var children = this.Children.Where(c => c.IsVisible).ToList();
            // A stored row or column past the number of visible children is stale, so placement
            // restarts at 0.
            if (imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal && currentRow > 0 && children.Count <= currentRow)
            {
                currentRow = 0;
            }
            else if (imageEditorToolbar.Orientation == ToolbarOrientation.Vertical && currentColumn > 0 && children.Count <= currentColumn)
            {
                currentColumn = 0;
            }

            // With overlay the parent toolbar is hidden and its sub toolbars take its place;
            // otherwise they start in the next row or column.
            if (item.SubToolbarOverlay)
            {
                this.SetToolbarVisibility(currentToolbarView, false);
            }
            else
            {
                currentRow++;
                currentColumn++;
            }

            if (imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
            {
                int totalColumn = Math.Max(1, ColumnDefinitions.Count);
                // At the Start position, sub toolbars stack after the parent, each in its own row
                // spanning every column.
                if (imageEditorToolbar.Position == ToolbarPosition.Start)
                {
                    foreach (var subToolbar in item.SubToolbars)
                    {
                        Grid.SetRow(subToolbar.ToolbarView, currentRow);
                        Grid.SetColumn(subToolbar.ToolbarView, 0);
                        Grid.SetColumnSpan(subToolbar.ToolbarView, totalColumn);
                        currentRow++;
                    }
                }
                else
                {
                    // At the End position, the sub toolbars take the first rows and every visible
                    // child moves down by their count. A main toolbar at row 0 with one sub
                    // toolbar ends at row 1, with the sub toolbar above it.
                    currentRow = 0;
                    foreach (var subToolbar in item.SubToolbars)
                    {
                        Grid.SetRow(subToolbar.ToolbarView, currentRow);
                        Grid.SetColumn(subToolbar.ToolbarView, 0);
                        Grid.SetColumnSpan(subToolbar.ToolbarView, totalColumn);
                        currentRow++;
                    }

                    // The sub toolbars are still hidden at this point, so only the previously
                    // visible children are shifted.
                    var updateChildren = this.Children.Where(c => c.IsVisible).ToList();
                    foreach (var child in updateChildren)
                    {
                        Grid.SetRow(child, Grid.GetRow(child) + currentRow);
                    }
                }
            }
            else
            {
                // Vertical toolbars repeat the same placement with columns in place of rows.
                int totalRow = Math.Max(1, RowDefinitions.Count);
                if (imageEditorToolbar.Position == ToolbarPosition.Start)
                {
                    foreach (var subToolbar in item.SubToolbars)
                    {
                        Grid.SetRow(subToolbar.ToolbarView, 0);
                        Grid.SetColumn(subToolbar.ToolbarView, currentColumn);
                        Grid.SetRowSpan(subToolbar.ToolbarView, totalRow);
                        currentColumn++;
                    }
                }
                else
                {
                    currentColumn = 0;
                    foreach (var subToolbar in item.SubToolbars)
                    {
                        Grid.SetRow(subToolbar.ToolbarView, 0);
                        Grid.SetColumn(subToolbar.ToolbarView, currentColumn);
                        Grid.SetRowSpan(subToolbar.ToolbarView, totalRow);
                        currentColumn++;
                    }

                    var updateChildren = this.Children.Where(c => c.IsVisible).ToList();
                    foreach (var child in updateChildren)
                    {
                        Grid.SetColumn(child, Grid.GetColumn(child) + currentColumn);
                    }
                }
            }

            foreach (var subToolbar in item.SubToolbars)
            {
                // The sub toolbars become visible only after they have been placed.
                this.SetToolbarVisibility(subToolbar.ToolbarView, true);
            }

            // One row, or one column when vertical, is made for each visible child. A main toolbar
            // with two open sub toolbars gives three.
            int rowCountValue = this.Children.Where(c => c.IsVisible).Count();
            if (imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
            {
                if (rowCountValue != RowDefinitions.Count)
                {
                    RowDefinitions.Clear();
                    for (int i = 0; i < rowCountValue; i++)
                    {
                        RowDefinitions.Add(new RowDefinition());
                    }
                }
            }
            else
            {
                if (rowCountValue != ColumnDefinitions.Count)
                {
                    ColumnDefinitions.Clear();
                    for (int i = 0; i < rowCountValue; i++)
                    {
                        ColumnDefinitions.Add(new ColumnDefinition());
                    }
                }
            }
        }

        /// <summary>
        /// Sets the toolbar visibility.
        /// </summary>
        /// <param name="toolbar">Defines the toolbar.</param>
        /// <param name="isVisible">Defines the visibility.</param>
        private void SetToolbarVisibility(View toolbar, bool isVisible)
        {
            SfToolbar toolbarItem = null;
            if (toolbar== null)
            {
                return;
            }

            // A split toolbar is toggled through its stack layout, while the hidden source toolbar
            // and its description follow the same state.
            if (this.customLayouts != null && (toolbarItem = toolbar as SfToolbar) != null && this.customLayouts.ContainsKey(toolbarItem))
            {
                this.customLayouts.TryGetValue(toolbarItem, out ToolbarCustomLayout frame);
                if (frame != null)
                {
                    frame.IsVisible = isVisible;
                    this.SetToolbarViewVisibility(toolbarItem, null, isVisible);
                }
            }
            else if ((toolbarItem = toolbar as SfToolbar) != null)
            {
                this.SetToolbarViewVisibility(toolbarItem, null, isVisible);
            }
            else
            {
                // Views that are not SfToolbars, such as a stack layout reached through a
                // description's ToolbarView, are toggled directly.
                toolbar.IsVisible = isVisible;
            }
        }

        /// <summary>
        /// Hide the toolbar item.
        /// </summary>
        /// <param name="toolBarItem">Defines the toolbar item.</param>
        private void HideToolbar(SfToolbarItem toolBarItem)
        {
            SfToolbarItem toolbarItem = toolBarItem;
            var currentToolbarView = this.toolbars.Keys.FirstOrDefault(t => t.Items != null && t.Items.Contains(toolbarItem));
            int currentRow = Grid.GetRow(currentToolbarView);
            int currentColumn = Grid.GetColumn(currentToolbarView);
            var item = GetImageToolbarItem(toolbarItem);

            // Nothing changes when the tapped item's toolbar or its description is unknown.
            if (currentToolbarView == null || item == null)
            {
                return;
            }

            int parentRow = currentRow;
            int parentColumn = currentColumn;
            // With overlay, the parent toolbar that ShowToolbar hid is shown again.
            if (item.SubToolbarOverlay)
            {
                this.SetToolbarVisibility(currentToolbarView, true);
            }
            else
            {
                parentRow--;
                parentColumn--;
            }

            foreach (var subToolbar in item.SubToolbars)
            {
                this.SetToolbarVisibility(subToolbar.ToolbarView, false);
                if (subToolbar.ToolbarItems != null && subToolbar.ToolbarItems.Count > 0)
                {
                    var subToolbarItems = subToolbar.ToolbarItems.OfType<ImageEditorToolbarItem>();
                    foreach (var subitem in subToolbarItems)
                    {
                        // Nested sub toolbars are closed too, using an empty name so that none of
                        // them stays open.
                        this.HideSubToolbar(string.Empty, subitem);
                    }
                }
            }

            var children = this.Children.Where(c => c.IsVisible).ToList();
            // At the End position, ShowToolbar shifted the other children down, so they move back
            // by the number of sub toolbars, never below 0. A main toolbar at row 1 returns to row
            // 0.
            if (imageEditorToolbar.Position == ToolbarPosition.End)
            {
                foreach (var child in children)
                {
                    if (imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
                    {
                        Grid.SetRow(child, Math.Max(0, Grid.GetRow(child) - item.SubToolbars.Count));
                    }
                    else
                    {
                        Grid.SetColumn(child, Math.Max(0, Grid.GetColumn(child) - item.SubToolbars.Count));
                    }
                }
            }

            // Rows, or columns when vertical, are rebuilt to match the children still visible.
            if (imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
            {
                if (children.Count != RowDefinitions.Count)
                {
                    RowDefinitions.Clear();
                    for (int i = 0; i < children.Count; i++)
                    {
                        RowDefinitions.Add(new RowDefinition());
                    }
                }
            }
            else
            {
                if (children.Count != ColumnDefinitions.Count)
                {
                    ColumnDefinitions.Clear();
                    for (int i = 0; i < children.Count; i++)
                    {
                        ColumnDefinitions.Add(new ColumnDefinition());
                    }
                }
            }

            // The parent item's icon is unselected, found again by name.
            var toolbarViewItem = GetToolbarItem(item.Name);

            if (toolbarViewItem?.View is IconToolBarItem iconToolBarItem)
            {
                iconToolBarItem.IsSelected = false;
            }
        }

        /// <summary>
        /// Handle the item long pressed event.
        /// </summary>
        /// <param name="sender">Defines the event sender.</param>
        /// <param name="e">Defines the event arguments of the item long pressed event.</param>
        private void OnToolbarItemLongPressed(object sender, ToolbarItemLongPressedEventArgs e)
        {
            // Long press shows the same tooltip that hovering shows.
            if (e.ToolbarItem?.View == null)
            {
                return;
            }

            ShowTooltip(e.ToolbarItem, e.ToolbarItem.Name);
        }

        /// <summary>
        /// Remove the hover effect.
        /// </summary>
        private void RemoveHover()
        {
            // Clears the tooltip, the hovered icon and the keyboard highlight drawing;
            // keyboardItem itself is kept.
            imageEditorInfo.HideTooltip();
            if (hoveredToolbarItem != null)
            {
                hoveredToolbarItem.IsHovered = false;
                hoveredToolbarItem = null;
            }

            ToolbarHelper.SetIconKeyboardState(keyboardItem, false);
        }

        /// <summary>
        /// Remove the ripple effect.
        /// </summary>
        private void RemoveRippleEffect()
        {
            if (rippleAppliedItem != null)
            {
                rippleAppliedItem.RemoveEffect();
                rippleAppliedItem = null;
            }
        }

        /// <summary>
        /// Handle the toolbar item tuch interaction event.
        /// </summary>
        /// <param name="sender">Defines the event sender.</param>
        /// <param name="e">Defines the event arguments of the item touch interaction.</param>
        private void OnToolbarItemTouchInteraction(object sender, ToolbarItemTouchInteractionEventArgs e)
        {
            // Every pointer event first clears hover and tooltip, then sets them again for the
            // item under the pointer.
            RemoveHover();
            if (e.ToolbarItem != null && e.ToolbarItem.View != null && e.ToolbarItem.View is IconToolBarItem itemView)
            {
                // The ripple moves from the previous item to this one.
                if (rippleAppliedItem != null && itemView != rippleAppliedItem)
                {
                    rippleAppliedItem.RemoveEffect();
                }

                if (itemView.IsEnabled)
                {
                    // Only enabled icons ripple; ApplyEffect returns the view that now carries the
                    // ripple.
                    rippleAppliedItem = itemView.ApplyEffect(e);
                }

                // Hover and the tooltip follow entering or moving over an item; leaving it clears
                // the hover.
                if (e.PointerActions == ToolbarItemPointerActions.Moved || e.PointerActions == ToolbarItemPointerActions.Entered)
                {
                    if (itemView.IsEnabled)
                    {
                        itemView.IsHovered = true;
                        
                        hoveredToolbarItem = itemView;
                    }

                    ShowTooltip(e.ToolbarItem, e.ToolbarItem.Name);
                }
                else if (e.PointerActions == ToolbarItemPointerActions.Exited)
                {
                    itemView.IsHovered = false;
                }
            }
            else if (e.ToolbarItem != null && e.ToolbarItem.View != null
                && (e.PointerActions == ToolbarItemPointerActions.Moved || e.PointerActions == ToolbarItemPointerActions.Entered))
            {
                // Non-icon items, such as sliders, get only the tooltip.
                ShowTooltip(e.ToolbarItem, e.ToolbarItem.Name);
            }
            else
            {
                // Events with no item view clear the ripple.
                RemoveRippleEffect();
            }
        }

        /// <summary>
        /// Show the toolbar item text as tooltip when long pressed event triggers.
        /// </summary>
        /// <param name="toolbarItem">Define the sfToolbar item.</param>
        /// <param name="name">Defines the name of the toolbar item.</param>
        private void ShowTooltip(SfToolbarItem toolbarItem, string name)
        {
            var item = this.GetImageToolbarItem(toolbarItem);
            // Tooltips appear only for items whose description allows them.
            if ((item == null || !item.ShowTooltip) || toolbarItem.View == null)
            {
                return;
            }

            var view = toolbarItem.View;
            double x = 0, y = 0;
            // The icon's position is summed up through its parents to get coordinates relative to
            // this layout.
            GetIconPosition(view, ref x, ref y);
            var text = ToolbarHelper.GetTooltipText(name);

            // When the helper has no tooltip text for the name, the raw item name is shown.
            if (string.IsNullOrEmpty(text))
            {
                text = name;
            }

            var orientation = imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal;
            Rect position;
            TooltipPosition tooltipPosition;
            // At the Start position, tooltips open below horizontal toolbars and to the right of
            // vertical ones; at the End position, above or to the left.
            if (imageEditorToolbar.Position == ToolbarPosition.Start)
            {
                position = new Rect()
                {
                    X = x,
                    Y = y,
                    Width = view.Width,
                    Height = orientation ? view.Height * 0.8 : view.Height
                };

                // The Height set in the initializer is replaced here: 10 more than the view's
                // height when horizontal.
                position.Height = orientation ? view.Height + 10 : view.Height;
                tooltipPosition = orientation ? TooltipPosition.Bottom : TooltipPosition.Right;
            }
            else
            {
                position = new Rect()
                {
                    X = x,
                    Y = y,
                    Width = view.Width,
                    Height = view.Height
                };

                tooltipPosition = orientation ? TooltipPosition.Top : TooltipPosition.Left;
            }

            // An item scrolled inside a ScrollView is moved back by the scroll offset along the
            // toolbar's direction.
            if (view.Parent.Parent is ScrollView scrollView)
            {
                if (orientation)
                {
                    position.X -= scrollView.ScrollX;
                }
                else
                {
                    position.Y -= scrollView.ScrollY;
                }
            }

            imageEditorInfo.ShowTooltip(text, position, tooltipPosition);
        }

        /// <summary>
        /// Gets the icon position.
        /// </summary>
        /// <param name="view">Defines the icon view.</param>
        /// <param name="X">Defines the x position.</param>
        /// <param name="Y">Defines the y position.</param>
        private void GetIconPosition(View view, ref double X, ref double Y)
        {
            // Before reading positions, an SfToolbarLayout parent is asked to set up its scroll
            // view parent.
            if (view.Parent != null && view.Parent is SfToolbarLayout layout)
            {
                layout.SetParentToScrollView();
            }

            X += view.X;
            Y += view.Y;
            // The walk stops at the first ToolbarLayout, after adding its own X and Y. An icon at
            // X 12 in a toolbar at X 100 gives 112.
            if (view is ToolbarLayout || view?.Parent == null)
            {
                return;
            }

            if (view.Parent is View parentView)
            {
                this.GetIconPosition(parentView, ref X, ref Y);
            }
        }

        /// <summary>
        /// Enable or disable the delete button.
        /// </summary>
        /// <param name="enable">Defines whether to enables or disable the delete button.</param>
        private void EnableDeleteButton(bool enable)
        {
            var toolbar = this.GetToolbar("Text");
            if (toolbar == null)
            {
                return;
            }

            // The Delete item is looked up only in the "Text" toolbar.
            var item = toolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "Delete");
            this.SetToolbarItemEnableState(item, enable);
        }

        /// <summary>
        /// Gets the toolbar for the given toolbar name.
        /// </summary>
        /// <param name="name">Defines the ToolbarItem name.</param>
        /// <returns>Returns the Toolbar.</returns>
        private SfToolbar GetToolbar(string name)
        {
            // Returns the first toolbar with this name; shared toolbars such as ShapeProperty have
            // one entry, and group toolbars have no name.
            return this.toolbars.Keys.FirstOrDefault(c => c.Name == name);
        }

        /// <summary>
        /// Gets the image editor toolbar item.
        /// </summary>
        /// <param name="toolbarItem">Defines the toolbar item</param>
        /// <param name="name">Defines the name of the toolbar item.</param>
        /// <returns>Returns the image editor toolbar item.</returns>
        private ImageEditorToolbarItem GetImageToolbarItem(SfToolbarItem toolbarItem, string name = null)
        {
            // With a view, it uses a direct map lookup; with only a name, it finds the first view
            // with that name and looks that up.
            if (toolbarItem != null)
            {
                this.toolbarItemsDictionary.TryGetValue(toolbarItem, out ImageEditorToolbarItem imageToolbarItem);
                return imageToolbarItem;
            }
            else
            {
                if (!string.IsNullOrEmpty(name))
                {
                    toolbarItem = this.GetToolbarItem(name);
                    if (toolbarItem != null)
                    {
                        return this.GetImageToolbarItem(toolbarItem);
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the toolbarItem for the given toolbar name.
        /// </summary>
        /// <param name="name">Defines the ToolbarItem name.</param>
        /// <returns>Returns the Toolbar.</returns>
        private SfToolbarItem GetToolbarItem(string name)
        {
            // Returns the first item with this name, so repeated names such as Separator always
            // resolve to the first one.
            return this.toolbarItemsDictionary.Keys.FirstOrDefault(i => i.Name == name);
        }

        /// <summary>
        /// Show the header icons based on the state.
        /// </summary>
        /// <param name="isVisible">Defines whether to show or hide the header toolbar.</param>
        private void SetHeaderIconsVisibility(bool isVisible)
        {
            // Only a layout with a SaveEdit item acts as a header; every other layout returns
            // here.
            var toolbarItem = GetToolbarItem("SaveEdit");
            if (toolbarItem == null)
            {
                return;
            }

            foreach (var item in toolbars.Keys)
            {
                if (item != null && item.Items != null)
                {
                    foreach (var toolbar in item.Items.OfType<SfToolbarItem>())
                    {
                        if (toolbar.View != null)
                        {
                            if (isVisible)
                            {
                                // In tick view, every item in every toolbar is hidden; leaving it
                                // restores each one within its description's visibility.
                                this.SetToolbarItemVisibility(toolbar, false);
                            }
                            else
                            {
                                this.SetToolbarItemVisibility(toolbar, true);
                            }
                        }
                    }
                }
            }

            if (toolbarItem.View != null)
            {
                if (isVisible)
                {
                    var headerToolbarItem = this.GetImageToolbarItem(toolbarItem);
                    if (headerToolbarItem != null && !headerToolbarItem.IsVisible)
                    {
                        // The SaveEdit description is forced visible, because
                        // SetToolbarItemVisibility never shows an item whose description is
                        // hidden.
                        headerToolbarItem.IsVisible = true;
                    }
                }

                // SaveEdit ends up visible exactly when the tick view is on.
                this.SetToolbarItemVisibility(toolbarItem, isVisible);
            }
        }

        /// <summary>
        /// Resets the annotation selection.
        /// </summary>
        private void ResetAnnotationSelection()
        {
            // The toolbar cleared matches the previous selection: Pen for pen strokes,
            // ShapeProperty for other shapes, otherwise Text.
            if (selectedShape == null)
            {
                return;
            }

            SfToolbar toolbar;
            if (selectedShape?.AnnotationShape == AnnotationShape.Pen)
            {
                toolbar = this.GetToolbar("Pen");
            }
            else if (selectedAnnotationSettings is ImageEditorShapeSettings)
            {
                toolbar = this.GetToolbar("ShapeProperty");
            }
            else
            {
                toolbar = this.GetToolbar("Text");
            }

            if (toolbar == null)
            {
                return;
            }

            this.ResetItemSelection(toolbar);
        }

        /// <summary>
        /// Resets the toolbar item selection state.
        /// </summary>
        /// <param name="toolbar">Defines the toolbar.</param>
        private void ResetItemSelection(SfToolbar toolbar)
        {
            if (toolbar == null || toolbar.Items == null)
            {
                return;
            }

            // Unselects every icon on the toolbar and, through each item, every icon in its sub
            // toolbars.
            foreach (var toolbarItem in toolbar.Items.OfType<SfToolbarItem>())
            {
                if (toolbarItem.View != null && toolbarItem.View is IconToolBarItem itemView)
                {
                    itemView.IsSelected = false;
                }

                var item = this.GetImageToolbarItem(toolbarItem);
                if (item?.SubToolbars != null && item.SubToolbars.Count > 0)
                {
                    this.UnSelectSubToolbarItems(item);
                }
            }
        }

        /// <summary>
        /// Reset the sub toolbar item.
        /// </summary>
        /// <param name="item">Defines the toolbar item.</param>
        private void UnSelectSubToolbarItems(ImageEditorToolbarItem item)
        {
            // Walks the whole sub toolbar tree, expecting each sub toolbar to have an item list.
            foreach (var subToolbar in item.SubToolbars)
            {
                var subToolbarItems = subToolbar.ToolbarItems.OfType<ImageEditorToolbarItem>();
                foreach (var toolbarItem in subToolbarItems)
                {
                    if (toolbarItem.View is IconToolBarItem itemView)
                    {
                        itemView.IsSelected = false;
                    }

                    if (toolbarItem.SubToolbars != null && toolbarItem.SubToolbars.Count > 0)
                    {
                        this.UnSelectSubToolbarItems(toolbarItem);
                    }
                }
            }
        }

        /// <summary>
        /// Set enabled or disable state in the toolbar item.
        /// </summary>
        /// <param name="toolbarItem">Specifies the toolbar item.</param>
        /// <param name="isEnable">Specifies the state of the toolbar item to be enabled.</param>
        private void SetToolbarItemEnableState(SfToolbarItem toolbarItem, bool isEnable)
        {
            // The helper redraws the icon in its new state; the description's IsEnabled is then
            // kept in step.
            ToolbarHelper.ChangeToolbarIconState(toolbarItem, isEnable, this.imageEditorInfo.ToolbarSettings);
            var item = this.GetImageToolbarItem(toolbarItem);
            if (item != null)
            {
                item.IsEnabled = isEnable;
            }
        }

        /// <summary>
        /// Set the visibility in the toolbar item.
        /// </summary>
        /// <param name="toolbarItem">Specifies the toolbar item.</param>
        /// <param name="isVisible">Specifies the state of the toolbar item to be visible.</param>
        private void SetToolbarItemVisibility(SfToolbarItem toolbarItem, bool isVisible)
        {
            var item = this.GetImageToolbarItem(toolbarItem);
            if (toolbarItem.View != null && item != null)
            {
                // An item is visible only when both its description and the request allow it; a
                // hidden description always hides the view.
                toolbarItem.View.IsVisible = item.IsVisible ? isVisible : false;
            }
        }

        /// <summary>
        /// Set the visibility in toolbar view.
        /// </summary>
        /// <param name="toolbarView">Specifies the toolbar view.</param>
        /// <param name="imageToolbar">Specifies the image editor toolbar.</param>
        /// <param name="isVisible">Specifies the state of the toolbar view to be visible.</param>
        private void SetToolbarViewVisibility(SfToolbar toolbarView, ImageEditorToolbar imageToolbar, bool isVisible)
        {
            // The description's IsVisible follows the view, except when its ToolbarView is a whole
            // ToolbarLayout.
            toolbarView.IsVisible = isVisible;
            if (imageToolbar == null && toolbars.ContainsKey(toolbarView))
            {
                imageToolbar = toolbars[toolbarView];
            }

            if (imageToolbar != null && !(imageToolbar.ToolbarView is ToolbarLayout))
            {
                imageToolbar.IsVisible = isVisible;
            }
        }

        /// <summary>
        /// Gets the keyboard focus enabled toolbar item from parent toolbar Item.
        /// </summary>
        /// <param name="isReverse">To determine whether has the keyboardNavigation.</param>
        /// <returns>The details of the selected toolbar item.</returns>
        private ImageEditorToolbarItem GetKeyboardItemFromGroup(bool isReverse)
        {
            // Treats all group items as one list in on-screen order, reversed for backward
            // navigation.
            var headerItem = imageEditorToolbar.ToolbarItems.OfType<ImageEditorToolbarGroupItem>();
            if (isReverse)
            {
                headerItem = headerItem.Reverse();
            }

            bool isChecked = false;
            ImageEditorToolbarItem value = null;
            foreach (var item in headerItem)
            {
                // GetRange copies the list so reversing it leaves the group's own order alone.
                var items = item.Items.GetRange(0, item.Items.Count);
                if (isReverse)
                {
                    items.Reverse();
                }

                foreach (var toolbarItem in items)
                {
                    // Separators and items whose view is hidden or disabled are skipped; items
                    // with no view are not skipped.
                    if (toolbarItem.Name == "Separator" || (toolbarItem.View != null && (!toolbarItem.View.IsVisible || !toolbarItem.View.IsEnabled)))
                    {
                        continue;
                    }

                    // With no current highlight, the first usable item is chosen.
                    if (keyboardItem == null)
                    {
                        value = toolbarItem;
                        break;
                    }
                    else
                    {
                        if (keyboardItem == toolbarItem)
                        {
                            isChecked = true;
                            continue;
                        }

                        // isChecked lasts across groups, so after the last item of one group the
                        // next group's first usable item is chosen. After the very last item, null
                        // makes SetKeyboardSelectedItem give focus back.
                        if (isChecked)
                        {
                            value = toolbarItem;
                            break;
                        }
                    }
                }

                if (value != null)
                {
                    break;
                }
            }

            return value;
        }

        /// <summary>
        /// Gets the keyboard focus enabled toolbar item from footer toolbar.
        /// </summary>
        /// <param name="view">Defines the footer toolbar.</param>
        /// <param name="keyboardToolbarItem">Defines the toolbar item.</param>
        /// <param name="isReverse">To determine whether has the keyboardNavigation.</param>
        /// <returns>The details of the selected toolbar item.</returns>
        private ImageEditorToolbarItem GetFooterKeyboardItem(IView view, ref ImageEditorToolbarItem keyboardToolbarItem, bool isReverse)
        {
            var itemIsChecked = false;
            ImageEditorToolbarItem value = null;
            if (keyboardToolbarItem == null)
            {
                // With no current item, this toolbar's first usable item is chosen, or its last
                // when going backward.
                value = this.GetFirstOrLastItem(view, isReverse, value);
            }
            else
            {
                var toolbarKeys = this.toolbars.Keys.ToList();
                // Finds the toolbar holding the highlighted view; when none does, the default pair
                // has a null Key and the checks below return null.
                var keyboardToolbar = this.toolbars.FirstOrDefault(t => t.Key.Items != null && t.Key.Items.OfType<SfToolbarItem>().Any(i => i.View == this.keyboardItem?.View));
                if (view is SfToolbar toolbar)
                {
                    // Only the toolbar that holds the highlight is searched here; other toolbars
                    // return null.
                    if (keyboardToolbar.Key != toolbar)
                    {
                        return null;
                    }
                }
                else if (view is ToolbarCustomLayout customLayout)
                {
                    // A stack layout is matched through the hidden source toolbar it stands in
                    // for.
                    if (keyboardToolbar.Key != this.customLayouts.FirstOrDefault(v => v.Value == customLayout).Key)
                    {
                        return null;
                    }
                }

                var toolbarItems = keyboardToolbar.Value;
                if (toolbarItems != null)
                {
                    // The description's item list is copied before reversing.
                    var updatedItems = toolbarItems.ToolbarItems.GetRange(0, toolbarItems.ToolbarItems.Count);
                    if (isReverse)
                    {
                        updatedItems.Reverse();
                    }

                    foreach (ImageEditorToolbarItem toolbarItem in updatedItems)
                    {
                        if (toolbarItem.Name == "Separator" || (toolbarItem.View != null && (!toolbarItem.View.IsVisible || !toolbarItem.View.IsEnabled)))
                        {
                            continue;
                        }

                        if (keyboardToolbarItem == toolbarItem)
                        {
                            // Nulling the ref tells the caller that the current item was passed,
                            // so the next toolbar starts at its first item.
                            keyboardToolbarItem = null;
                            itemIsChecked = true;
                            continue;
                        }

                        if (itemIsChecked)
                        {
                            value = toolbarItem;
                            break;
                        }
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Gets the first or last item.
        /// </summary>
        /// <param name="view">Defines the visible toolbar.</param>
        /// <param name="isReverse">To determines whether the keyboard navigation is reverse.</param>
        /// <param name="item">Defines the keyboard navigation item.</param>
        /// <returns>The first or last image toolbar item from the item.</returns>
        private ImageEditorToolbarItem GetFirstOrLastItem(IView view, bool isReverse, ImageEditorToolbarItem item)
        {
            if (view is SfToolbar visibleToolbar)
            {
                // Get the first focusable item from footer toolbar.
                if (this.toolbars.ContainsKey(visibleToolbar))
                {
                    var index = this.toolbars[visibleToolbar];
                    // Here the description's IsVisible and IsEnabled decide, not the view's; the
                    // last usable item is chosen when going backward.
                    var firstItem = isReverse
                        ? index.ToolbarItems.LastOrDefault(i => { return i is ImageEditorToolbarItem && (i as ImageEditorToolbarItem).IsVisible && (i as ImageEditorToolbarItem).IsEnabled; })
                        : index.ToolbarItems.FirstOrDefault(i => { return i is ImageEditorToolbarItem && (i as ImageEditorToolbarItem).IsVisible && (i as ImageEditorToolbarItem).IsEnabled; });
                    var toolBarItem = firstItem as ImageEditorToolbarItem;
                    if (toolBarItem != null)
                    {
                        item = toolBarItem;
                    }
                }
            }
            else if (view is ToolbarCustomLayout customLayout)
            {
                // Get the first focusable item from footer toolbar.
                if (this.customLayouts.ContainsValue(customLayout))
                {
                    // A stack layout is traced back to its source toolbar to read the
                    // description's items.
                    var visibleToolbar1 = this.customLayouts.FirstOrDefault(v => v.Value == customLayout).Key;
                    if (visibleToolbar1 != null)
                    {
                        if (toolbars.ContainsKey(visibleToolbar1))
                        {
                            var index = this.toolbars[visibleToolbar1];
                            var firstItem = isReverse
                                ? index.ToolbarItems.LastOrDefault(i => { return i is ImageEditorToolbarItem && (i as ImageEditorToolbarItem).IsVisible && (i as ImageEditorToolbarItem).IsEnabled; })
                                : index.ToolbarItems.FirstOrDefault(i => { return i is ImageEditorToolbarItem && (i as ImageEditorToolbarItem).IsVisible && (i as ImageEditorToolbarItem).IsEnabled; });
                            var toolBarItem = firstItem as ImageEditorToolbarItem;
                            if (toolBarItem != null)
                            {
                                item = toolBarItem;
                            }
                        }
                    }
                }
            }

            // Returns the item passed in when nothing usable is found.
            return item;
        }

        /// <summary>
        /// Gets visible toolbars.
        /// </summary>
        /// <param name="isReverse">To determines whether is has keyboard initiation.</param>
        /// <returns>The visible toolbars.</returns>
        private List<View> GetVisibleToolbars(bool isReverse)
        {
            // Only visible grid children take part in navigation, ordered for the toolbar's
            // orientation and direction.
            var visibleToolbars = this.Children.Where(c => c.IsVisible).ToList().OfType<View>().ToList();
            return ToolbarHelper.ChangeVisibleChildrenOrder(visibleToolbars, isReverse, this.imageEditorToolbar.Orientation);
        }

        /// <summary>
        /// Checks the selected keyboard item state.
        /// </summary>
        private void CheckSelectedKeyboardItemState()
        {
            // The highlight is dropped if its toolbar, or that toolbar's stack layout, is no
            // longer visible.
            var visibleToolbar = this.toolbars.FirstOrDefault(t => t.Key.Items != null && t.Key.Items.OfType<SfToolbarItem>().Any(i => i.View == this.keyboardItem?.View));
            if (visibleToolbar.Key != null)
            {
                if (this.customLayouts.ContainsKey(visibleToolbar.Key))
                {
                    ToolbarCustomLayout customLayout = this.customLayouts[visibleToolbar.Key];
                    if (!customLayout.IsVisible)
                    {
                        ToolbarHelper.SetIconKeyboardState(keyboardItem, false);
                        keyboardItem = null;
                    }
                }
                else if (!visibleToolbar.Key.IsVisible)
                {
                    ToolbarHelper.SetIconKeyboardState(keyboardItem, false);
                    keyboardItem = null;
                }
            }
        }

        /// <summary>
        /// Clears the selection of keyboard navigation.
        /// </summary>
        private void ClearKeyboardSelection()
        {
            // A tap takes keyboard focus away from the editor and lets the toolbar take navigation
            // again.
            imageEditorInfo.SetKeyboardFocus(false);
            this.hasKeyboardFocus = true;
        }

        /// <summary>
        /// Remove the eventhandler subscriptions.
        /// </summary>
        /// <param name="toolbar">Defines the toolbar.</param>
        private void UnWireEvents(SfToolbar toolbar)
        {
            // Skips toolbars with sliders, exactly as WireEvents does, so only handlers that were
            // added are removed.
            if (toolbar.Items != null && toolbar.Items.OfType<SfToolbarItem>().Any(i => i.View is SliderToolBarItem))
            {
                return;
            }

            toolbar.Tapped -= this.OnToolbarItemTapped;
            toolbar.ItemTouchInteraction -= this.OnToolbarItemTouchInteraction;
            toolbar.ItemLongPressed -= this.OnToolbarItemLongPressed;
        }
    }
}
