/*
 * Hosts the editor's annotation views (shapes, pen paths, text and custom views) as children
 * stacked over the image, where child order is z-order and hit tests walk the children from last
 * to first. The layout tracks one selected annotation and a pen-drawing flag. Touch and double-tap
 * input goes to the selected view, or hit-tests the children to pick a new selection. The Add
 * methods clear the selection, append the view and select it only when it is new rather than
 * restored from a cache. Undo and redo look up views by annotation id, restore their cached state
 * and z-index, and swap the cache so the next step reverses it. SetSelectedView is the central
 * point that deselects the previous view, selects the next and turns zoom off or on.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Core.Internals;
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;
using TapEventArgs = Syncfusion.Maui.Core.Internals.TapEventArgs;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Represents the class that provides options for <see cref="ImageEditor"/> annotation view.
    /// </summary>
    internal class AnnotationsLayout : ImageEditorLayoutBase, IAnnotationLayout
    {
        #region --Constructor--

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationsLayout"/> class.
        /// </summary>
        /// <param name="imageEditor">The <see cref="ImageEditor"/> instance.</param>
        /// <param name="toolbarActions">The <see cref="IToolbarActions"/> instance.</param>
        internal AnnotationsLayout(IImageEditor imageEditor, IToolbarActions toolbarActions)
        {
            // The editor and toolbar actions are kept for the whole lifetime of the layout and
            // passed to every annotation view created here.
            this.imageEditor = imageEditor;
            this.toolbarActions = toolbarActions;
            // With no image source, the layout shows the editor background colour itself.
            if (imageEditor.Source is null)
            {
                this.Background = imageEditor.EditorBackground;
            }

            SafeAreaEdges = SafeAreaEdges.None;
        }

        #endregion

        #region --Fields--

        private IImageEditor imageEditor;
        /// <summary>
        /// True only while a newly added pen shape is being drawn; meanwhile every touch goes to
        /// that view and double taps are ignored.
        /// </summary>
        private bool isInPathDraw;
        /// <summary>
        /// At most one annotation is selected at a time; while it is non-null, zoom is normally
        /// disabled through the toolbar actions.
        /// </summary>
        private IAnnotationView? selectedView;
        private IToolbarActions toolbarActions;

        #endregion

        #region --IAnnotationLayout methods--

        /// <inheritdoc/>
        void IAnnotationLayout.ResetPathSelection()
        {
            isInPathDraw = false;
            selectedView = null;
            toolbarActions.EnableOrDisableZoom(true);
        }

        /// <inheritdoc/>
        int IAnnotationLayout.GetCurrentZIndex(View currentView)
        {
            // The child index is the annotation's z-order, and -1 when the view is not a child.
            return Children.IndexOf(currentView);
        }

        #endregion

        #region --Internal methods--

        internal void OnTouch(PointerEventArgs e)
        {
            if (isInPathDraw)
            {
                // During pen drawing, every pointer event is forwarded and the returned value is
                // ignored.
                selectedView?.OnTouch(e);
            }
            else
            {
                if (selectedView is null)
                {
                    // With nothing selected, only a Pressed event can select an annotation under
                    // the finger.
                    SetAnnotationPressedState(e);
                }
                else
                {
                    // A true result drops the current selection, and the same event is then
                    // hit-tested so a press elsewhere can select another annotation at once.
                    if (selectedView.OnTouch(e))
                    {
                        SetSelectedView();
                        SetAnnotationPressedState(e);
                    }
                }
            }
        }

        internal void OnDoubleTap(TapEventArgs e)
        {
            if (isInPathDraw)
            {
                return;
            }
            else if (selectedView is not null)
            {
                selectedView.OnDoubleTap();
            }
            else
            {
                // Reverse order tests the topmost child first; pen paths are never picked by a
                // double tap.
                foreach (IAnnotationView view in Children.Reverse().OfType<IAnnotationView>())
                {
                    if (view.AnnotationShape != AnnotationShape.Pen && view.ContainsTouchPoint(e.TapPoint))
                    {
                        SetSelectedView(view);
                        view.OnDoubleTap();
                        break;
                    }
                }
            }
        }

        internal void AddShape(AnnotationShape shape, ImageEditorShapeSettings shapeSettings, AnnotationCache? cache = null)
        {
            ClearSelection();
            // Creating the view before calling Add gives it this layout as its parent host.
            ShapeView shapeView = new(this, shape, shapeSettings, imageEditor, toolbarActions, cache);
            Add(shapeView);
            toolbarActions.HasUnsavedEdits = true;
            // A non-null cache means the shape is being restored, for example by undo, so it is
            // not selected.
            if (cache is null)
            {
                SetSelectedView(shapeView, true);
            }

            // Pen drawing starts only for a brand-new pen shape; a restored pen leaves the flag
            // false.
            isInPathDraw = shape == AnnotationShape.Pen && cache is null;
        }

        /// <summary>
        /// The toolbarActions parameter is handed to the new view, while the field copy records the
        /// unsaved edit.
        /// </summary>
        internal void AddText(string text, ImageEditorTextSettings textSettings, IToolbarActions toolbarActions, AnnotationCache? cache = null)
        {
            ClearSelection();
            TextView textView = new(this, imageEditor, text, textSettings, cache, toolbarActions);
            Add(textView);
            this.toolbarActions.HasUnsavedEdits = true;
            if (cache is null)
            {
                SetSelectedView(textView, true);
            }
        }

        internal void AddCustomView(View view, ImageEditorAnnotationSettings settings, IToolbarActions toolbarActions, AnnotationCache? cache = null)
        {
            ClearSelection();
            CustomViewLayout viewLayout = new(this, view, imageEditor, settings, toolbarActions, cache);
            Add(viewLayout);

            this.toolbarActions.HasUnsavedEdits = true;
            if (cache is null)
            {
                SetSelectedView(viewLayout, true);
            }
        }

        /// <summary>
        /// The cached state is swapped with the view's live state, so calling this again with the
        /// same action reverses it.
        /// </summary>
        internal void UndoRedoShape(EditorAction editorAction, bool isRedo)
        {
            if (editorAction.AnnotationCache is null)
            {
                return;
            }

            foreach (IAnnotationView view in Children.OfType<IAnnotationView>())
            {
                if (editorAction.AnnotationCache.AnnotationId == view.AnnotationId)
                {
                    // The current details must be read before ResetEdit overwrites them with the
                    // cached state.
                    AnnotationCache newCache = view.GetAnnotationDetails();

                    view.ResetEdit(editorAction.AnnotationCache);
                    UndoRedoZIndex(editorAction, isRedo, view, newCache);
                    // Storing the pre-reset snapshot turns this action into the opposite step for
                    // the next undo or redo.
                    editorAction.AnnotationCache = newCache;

                    break;
                }
            }
        }

        /// <summary>
        /// With isSelected true, the selected view is removed and an undo entry is pushed;
        /// otherwise the child with the given id is removed and no undo entry is pushed here.
        /// </summary>
        internal void DeleteAnnotation(bool isSelected, object? annotationId, EditorAction? editorAction)
        {
            if (isSelected)
            {
                if (selectedView is null)
                {
                    return;
                }

                // The deselect event is raised before removal, and the undo action is pushed after
                // it.
                selectedView.RaiseAnnotationSelectedEvents(false);
                Remove((View)selectedView);
                selectedView.PushRemoveUndoAction();
                isInPathDraw = false;
                // The handler is disconnected only when a platform view exists, so removed views
                // release their native counterpart.
                if (selectedView is View selectedItem && selectedItem.Handler?.PlatformView is not null)
                {
                    selectedItem.Handler.DisconnectHandler();
                }

                selectedView = null;
                toolbarActions.EnableOrDisableZoom(true);
            }
            else
            {
                foreach (IAnnotationView view in Children.OfType<IAnnotationView>())
                {
                    if (annotationId == view.AnnotationId)
                    {
                        // The action's snapshot is refreshed from the view before removal, keeping
                        // its CacheAction so the annotation can later be re-created in its current
                        // state.
                        if (editorAction is not null && editorAction.AnnotationCache is not null)
                        {
                            AnnotationCacheAction tempAction = editorAction.AnnotationCache.CacheAction;

                            editorAction.AnnotationCache = view.GetAnnotationDetails();
                            editorAction.AnnotationCache.CacheAction = tempAction;
                        }

                        Remove((View)view);

                        // In this branch, only custom view layouts have their handler
                        // disconnected.
                        if (view is CustomViewLayout viewLayout && viewLayout.Handler?.PlatformView is not null)
                        {
                            viewLayout.Handler.DisconnectHandler();
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The rotation angle and optional flip are applied to every annotation so they follow the
        /// transformed image.
        /// </summary>
        internal void TransformView(double angle = 0, ImageFlipDirection? direction = null)
        {
            foreach (IAnnotationView view in Children.OfType<IAnnotationView>())
            {
                view.TransformView(angle, direction);
            }
        }

        /// <summary>
        /// Returns at once when nothing is selected; otherwise it ends pen drawing, ends editing
        /// and passes removeSelection to the view before deselecting.
        /// </summary>
        internal void ClearSelection(bool removeSelection = false)
        {
            if (selectedView == null)
            {
                return;
            }

            isInPathDraw = false;
            selectedView.RaiseAnnotationSelectedEvents(false);
            selectedView.EnableEditing(false, false, true, removeSelection);
            SetSelectedView();
        }

        /// <summary>
        /// Returns true only when the selected view reports through ResetEdit(null) that it should
        /// go, in which case it is deleted by id without an undo entry.
        /// </summary>
        internal bool ResetAnnotation()
        {
            isInPathDraw = false;
            if (selectedView == null)
            {
                return false;
            }
            else
            {
                if (selectedView.ResetEdit(null))
                {
                    DeleteAnnotation(false, selectedView.AnnotationId, null);
                    isInPathDraw = false;
                    selectedView = null;
                    toolbarActions.EnableOrDisableZoom(true);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Snapshots are listed in child order, so a snapshot's list position matches its z-order.
        /// </summary>
        internal List<AnnotationCache> GetAnnotationsDetails()
        {
            List<AnnotationCache> annotationCache = [];
            foreach (IAnnotationView annotationView in Children.OfType<IAnnotationView>())
            {
                annotationCache.Add(annotationView.GetAnnotationDetails());
            }

            return annotationCache;
        }

        /// <summary>
        /// With isMove true, the selected view moves one step up (isAdd) or down. With isMove
        /// false, it moves to the top or the bottom. Example: children [A,B,C] with B selected give
        /// [A,C,B] for a step up and [B,A,C] for a move to the bottom.
        /// </summary>
        internal void UpdateZIndex(bool isAdd, bool isMove)
        {
            if (selectedView is not View selectedItem || !Children.Contains(selectedItem))
            {
                return;
            }
            else if (isMove)
            {
                int temp = Children.IndexOf(selectedItem);

                if (isAdd)
                {
                    // A view already last is left in place; the Contains check above ensures temp
                    // is not negative.
                    if (temp >= 0 && temp + 1 != Children.Count)
                    {
                        Children.RemoveAt(temp);
                        Children.Insert(temp + 1, selectedItem);
                    }
                }
                else
                {
                    // A view already at index 0 cannot move down.
                    if (temp <= Children.Count - 1 && temp - 1 >= 0)
                    {
                        Children.RemoveAt(temp);
                        Children.Insert(temp - 1, selectedItem);
                    }
                }
            }
            else
            {
                Children.Remove(selectedItem);
                if (isAdd)
                {
                    Children.Add(selectedItem);
                }
                else
                {
                    Children.Insert(0, selectedItem);
                }
            }
        }

        /// <summary>
        /// Resets the values of the current drawing and permits the user to initiate a new line.
        /// </summary>
        internal void ResetPathSelection()
        {
            isInPathDraw = false;
            selectedView = null;
            toolbarActions.EnableOrDisableZoom(true);
        }

        /// <summary>
        /// Selects the annotation that has the specified identifier.
        /// </summary>
        /// <param name="annotationId">The <see cref="ImageEditor"/> annotation identifier.</param>
        internal void SelectAnnotation(object? annotationId)
        {
            // A null id leaves the current selection as it is.
            if (annotationId == null)
            {
                return;
            }

            // The current view is deselected first, so when no child matches, nothing stays
            // selected.
            if (selectedView is not null)
            {
                SetSelectedView(null, false, true);
            }

            foreach (IAnnotationView annotationView in Children.OfType<IAnnotationView>())
            {
                // Pen paths cannot be selected by id.
                if (annotationId.Equals(annotationView.AnnotationId) && annotationView.AnnotationShape != AnnotationShape.Pen)
                {
                    SetSelectedView(annotationView, false, true);
                    break;
                }
            }
        }

        #endregion

        #region --Override methods--

        /// <inheritdoc/>
        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            // Every child is arranged over the full layout area from the origin.
            foreach (IView child in Children)
            {
                child.Arrange(new Rect(0, 0, bounds.Width, bounds.Height));
            }

            return bounds.Size;
        }

        /// <inheritdoc/>
        internal override Size LayoutMeasure(double widthConstraint, double heightConstraint)
        {
            // Unbounded constraints become 0, so an infinite width measures the children and the
            // layout as 0 wide.
            var widthMeasure = double.IsFinite(widthConstraint) ? widthConstraint : 0;
            var heightMeasure = double.IsFinite(heightConstraint) ? heightConstraint : 0;

            foreach (IView child in Children)
            {
                child.Measure(widthMeasure, heightMeasure);
            }

            return new Size(widthMeasure, heightMeasure);
        }

        /// <inheritdoc/>
        protected override ILayoutManager CreateLayoutManager()
        {
            return new ImageEditorLayoutManager(this);
        }

        #endregion

        #region --Private methods--

        private void SetAnnotationPressedState(PointerEventArgs e)
        {
            if (e.Action != PointerActions.Pressed)
            {
                return;
            }

            // The touch point is converted by the helper, using the RTL flag and the rendered
            // image width, before hit-testing.
            var actualPoint = ImageHelper.GetActualTouchPoint(e.TouchPoint, imageEditor.IsRTL, imageEditor.ImageRenderedSize.Width);
            foreach (IAnnotationView annotation in Children.Reverse().OfType<IAnnotationView>())
            {
                if (annotation.ContainsTouchPoint(actualPoint) && annotation.AnnotationShape != AnnotationShape.Pen)
                {
                    SetSelectedView(annotation);
                    break;
                }
            }
        }

        /// <summary>
        /// Undo removes the child at OldZIndex and inserts the view at CurrentZIndex, and redo does
        /// the reverse. Example: with Old 0 and Current 2, undo uses RemoveAt(0) then Insert(2) and
        /// redo uses RemoveAt(2) then Insert(0). Both indices must be valid for the current child
        /// count.
        /// </summary>
        private void UndoRedoZIndex(EditorAction editorAction, bool isRedo, IAnnotationView? selectedView, AnnotationCache newCache)
        {
            if (editorAction.AnnotationCache is null)
            {
                return;
            }

            // The new snapshot keeps both indices, so the swapped cache can repeat the move in the
            // other direction.
            newCache.CurrentZIndex = editorAction.AnnotationCache.CurrentZIndex;
            newCache.OldZIndex = editorAction.AnnotationCache.OldZIndex;

            int temp = isRedo ? editorAction.AnnotationCache.CurrentZIndex : editorAction.AnnotationCache.OldZIndex;
            int temp1 = isRedo ? editorAction.AnnotationCache.OldZIndex : editorAction.AnnotationCache.CurrentZIndex;

            Children.RemoveAt(temp);

            // The handler is released between removal and reinsertion, so the view is reconnected
            // when it is added back.
            if (selectedView is View view && view.Handler?.PlatformView is not null)
            {
                view.Handler.DisconnectHandler();
            }

            Children.Insert(temp1, (View)selectedView!);
        }

        /// <summary>
        /// Called with no arguments, it only deselects. Deselecting also clears both unsaved-edit
        /// flags and re-enables zoom.
        /// </summary>
        private void SetSelectedView(IAnnotationView? selectedAnnotationView = null, bool isNew = false, bool removeSelection = false)
        {
            if (selectedView != null)
            {
                isInPathDraw = false;
                toolbarActions.HasUnsavedDrawnAnnotations = false;
                toolbarActions.HasUnsavedEdits = false;
                selectedView.RaiseAnnotationSelectedEvents(false);
                selectedView.EnableEditing(false, false, removeSelection, false);
                selectedView = null;
                toolbarActions.EnableOrDisableZoom(true);
            }

            if (selectedAnnotationView != null)
            {
                selectedView = selectedAnnotationView;
                selectedView.RaiseAnnotationSelectedEvents(true);
                // isNew tells the view it has just been added, so it can begin in its initial
                // editing state.
                selectedView.EnableEditing(true, isNew, removeSelection, false);
                // Zoom stays disabled while an annotation is selected, so gestures edit the
                // annotation instead of the image.
                toolbarActions.EnableOrDisableZoom(false);
            }
        }
        #endregion
    }
}
