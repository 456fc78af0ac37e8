using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Represents the image layout for the image editor, encapsulating the image view and annotation layout.
    /// </summary>
    /// <remarks>
    /// This class manages the image editor content, including image rendering, annotations, touch and gesture handling,
    /// serialization, and various editing operations such as crop, rotate, flip, apply effects, and undo/redo actions.
    /// </remarks>
    internal class ImageLayout : ImageEditorLayoutBase, ITouchListener, IDoubleTapGestureListener
    {
        #region Fields

        /// <summary>
        /// Holds the image editor instance.
        /// </summary>
        private IImageEditor? imageEditorInfo;

        /// <summary>
        /// Holds the toolbar action instance.
        /// </summary>
        private IToolbarActions toolbarActions;

        /// <summary>
        /// Holds the internal image view instance.
        /// </summary>
        private ImageViewExt? imageView;

        /// <summary>
        /// Holds the annotation layout instance.
        /// </summary>
        private AnnotationsLayout? annotationsLayout;

        /// <summary>
        /// Size of the available area for the image editor layout.
        /// </summary>
        private Size availableSize;

        /// <summary>
        /// Size of the content (image plus annotation area or inner content) inside the image editor.
        /// </summary>
        private Size contentSize;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageLayout"/> class.
        /// </summary>
        /// <param name="imageEditor">The image editor instance.</param>
        /// <param name="toolbarAction">The image editor toolbar instance.</param>
        internal ImageLayout(IImageEditor imageEditor, IToolbarActions toolbarAction)
        {
            SafeAreaEdges = SafeAreaEdges.None;
            toolbarActions = toolbarAction;
            imageEditorInfo = imageEditor;
            AddImageView(this.imageEditorInfo.Source);
            SizeChanged += this.OnImageLayoutSizeChanged;
        }

        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// Handles the double tap event and forwards it to the annotation layout if the touch point is within bounds.
        /// </summary>
        /// <param name="e">The event arguments for the tap event.</param>
        void IDoubleTapGestureListener.OnDoubleTap(TapEventArgs e)
        {
            if (annotationsLayout == null)
            {
                return;
            }

            var touchPoint = this.GetTouchPoint(e.TapPoint);
            var viewBounds = new Rect(0, 0, Width, Height);
            // Only taps inside this layout's own 0..Width by 0..Height area are forwarded, using
            // the converted point.
            if (touchPoint.X >= viewBounds.Left && touchPoint.X <= viewBounds.Right
                && touchPoint.Y >= viewBounds.Top && touchPoint.Y <= viewBounds.Bottom)
            {
                var eventArgs = new TapEventArgs(touchPoint, e.TapCount);
                annotationsLayout.OnDoubleTap(eventArgs);
            }
        }

        /// <summary>
        /// Handles touch events and forwards them to the annotation layout if the touch point is within bounds.
        /// </summary>
        /// <param name="e">The pointer event arguments.</param>
        void ITouchListener.OnTouch(PointerEventArgs e)
        {
            if (annotationsLayout == null)
            {
                return;
            }

            var touchPoint = this.GetTouchPoint(e.TouchPoint);
            var viewBounds = new Rect(0, 0, Width, Height);
            if (touchPoint.X >= viewBounds.Left && touchPoint.X <= viewBounds.Right
                && touchPoint.Y >= viewBounds.Top && touchPoint.Y <= viewBounds.Bottom)
            {
                var eventArgs = new PointerEventArgs(e.Id, e.Action, touchPoint);
                annotationsLayout.OnTouch(eventArgs);
            }
        }

        /// <summary>
        /// Serializes the current annotations to the provided stream in a custom XML/DataContract format.
        /// </summary>
        /// <param name="stream">The stream where the serialized annotations will be written.</param>
        [UnconditionalSuppressMessage("Trimming", "IL2026:Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code", Justification = "<Pending>")]
        [RequiresDynamicCode("Data Contract Serialization and Deserialization might require types that cannot be statically analyzed.Make sure all of the required types are preserved.")]
        internal void GetSerializeData(Stream stream)
        {
            var annotations = this.annotationsLayout?.GetAnnotationsDetails();
            if (annotations != null)
            {
                var data = new AnnotationsData();
                data.Annotations ??= new List<AnnotationDetails>();
                // Custom views cannot be written by the data contract, so they are left out and
                // are not restored on deserialize.
                foreach (AnnotationCache cache in annotations)
                {
                    if (cache.CustomView != null)
                    {
                        continue;
                    }
                    else
                    {
                        data.Annotations?.Add(SerializationHelper.GetAnnotationData(cache));
                    }
                }

                // If annotations is null, nothing is written to the stream.
                DataContractSerializer serializer = new DataContractSerializer(typeof(AnnotationsData));
                if (stream != null)
                {
                    serializer.WriteObject(stream, data);
                }
            }
        }

        /// <summary>
        /// Deserializes annotation data from the provided stream and rebuilds the annotations.
        /// </summary>
        /// <param name="stream">The stream containing serialized annotation data.</param>
        [UnconditionalSuppressMessage("Trimming", "IL2026:Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code", Justification = "<Pending>")]
        [RequiresDynamicCode("Data Contract Serialization and Deserialization might require types that cannot be statically analyzed.Make sure all of the required types are preserved.")]
        internal void DeserializeData(Stream stream)
        {
            object? data = null;
            DataContractSerializer serializer = new DataContractSerializer(typeof(AnnotationsData));
            // Deserialization always reads from the start of the stream. An empty or null stream
            // leaves data null, so no undo entry is pushed, but the deserialized event may still
            // be raised for existing annotations.
            if (stream != null && stream.Length > 0)
            {
                stream.Position = 0;
                data = serializer.ReadObject(stream);
            }

            if (data is AnnotationsData annotationData)
            {
                var annotations = this.GenerateAnnotations(annotationData);

                // Set the reset enable once the serialized data is deserialized.
                ToolbarHelper.GetToolbarLayout(this.imageEditorInfo!.Toolbars, "Reset")?.EnableReset(true);
                EditorAction action = new EditorAction();
                action.Action = ToolbarAction.Serialize;
                action.Annotations = annotations;

                // To avoid the record while load the deserialized annotations.
                this.toolbarActions.PushUndoStack(action, canRecord: false);
            }

            this.RaiseAnnotationsDeserialized();
        }

        /// <summary>
        /// Gets the image bitmap bytes.
        /// </summary>
        /// <returns>A memory stream containing the rendered image (with annotations if any).</returns>
        internal async Task<Stream?> GetImageStream()
        {
            var fileType = toolbarActions.ImageFileType;

            // To clear the selection in annotations.
            this.ClearSelection();

            // The selection was cleared first, so its handles do not appear in the merged output.
            var image = this.imageView?.GetImageBitmap();
            var mergedStream = NativeHelper.GetMergedStream(image, this.annotationsLayout, fileType);
            await Task.Delay(1);

            return mergedStream;
        }

        /// <summary>
        /// Gets the image original size.
        /// </summary>
        /// <returns>The original <see cref="Size"/> of the image.</returns>
        internal Size GetOriginalImageSize()
        {
            // Measuring with infinite constraints gives the image's natural size instead of its
            // fitted size.
            return this.imageView?.ComputeDesiredSize(double.PositiveInfinity, double.PositiveInfinity) ?? new Size(0, 0);
        }

        /// <summary>
        /// Gets the image rendered size.
        /// </summary>
        /// <returns>The rendered <see cref="Size"/> of the image.</returns>
        internal Size GetImageRenderedSize()
        {
            if (this.imageView == null)
            {
                return new Size(0, 0);
            }

            return new Size(this.imageView.Width, this.imageView.Height);
        }

        /// <summary>
        /// Performs an image flip in the specified direction with simple fade animation.
        /// </summary>
        /// <param name="flipDirection">The flip direction to apply.</param>
        internal async void FlipImage(ImageFlipDirection flipDirection)
        {
            // The animation is started and the selection is cleared before awaiting the native
            // flip, so the visible mirror and the bitmap flip proceed in parallel.
            this.FlipAnimation(flipDirection);
            this.ClearSelection();
            if (this.imageView != null)
            {
                await this.imageView.FlipImage(flipDirection == ImageFlipDirection.Horizontal);
            }
        }

        /// <summary>
        /// Rotates the image by the specified amount.
        /// </summary>
        /// <param name="rotation">The rotation angle in degrees.</param>
        /// <param name="availableWidth">The available width to relayout.</param>
        /// <param name="availabelHeight">The available height to relayout.</param>
        internal async void RotateImage(double rotation, double availableWidth, double availabelHeight)
        {
            // Annotations are transformed and the content is remeasured before the image's own
            // rotation changes.
            this.annotationsLayout?.TransformView(rotation);
            this.InvalidateMeasureContent();
            if (this.imageView != null)
            {
                var angle = rotation;
                // Exactly one mirror axis set to 180 means the image is mirrored once, so the
                // visible turn direction is reversed and the angle is negated. When both axes are
                // 180 the mirrors cancel out and the angle is kept.
                if ((this.imageView.RotationX == 180 || this.imageView.RotationY == 180) && (this.imageView.RotationX != 180 || this.imageView.RotationY != 180))
                {
                    angle *= -1;
                }

                // Rotation accumulates here, and LayoutMeasure swaps the axes whenever it reaches
                // an odd multiple of 90.
                this.imageView.Rotation += angle;
                this.LayoutMeasure(availableWidth, availabelHeight);

                await this.imageView.RotateImage(rotation);
            }
        }

        /// <summary>
        /// Saves the current image to a file using the provided parameters.
        /// </summary>
        /// <param name="fileType">The output image file type.</param>
        /// <param name="filePath">The directory path to save the file.</param>
        /// <param name="fileName">The file name without extension.</param>
        /// <param name="imageSize">An optional size to resize the final image.</param>
        /// <returns>A task that completes when the image has been saved.</returns>
        internal Task Save(ImageFileType fileType, string? filePath, string? fileName, Size? imageSize)
        {
            return HandleTask();
            async Task HandleTask()
            {
                // To clear the selection in annotations.
                this.ClearSelection();
                var image = this.imageView?.GetImageBitmap();
                // The same bitmap and annotations are passed again to SaveImage along with the
                // merged stream.
                var mergedStream = NativeHelper.GetMergedStream(image, this.annotationsLayout, fileType, imageSize);
                await NativeHelper.SaveImage(mergedStream, image, this.annotationsLayout, this.imageEditorInfo, fileType, filePath, fileName, imageSize);
                await Task.Delay(1);
            }
        }

        /// <summary>
        /// Resets the image view and annotations to their initial state.
        /// </summary>
        /// <param name="isFromResetGesture">Whether the reset is triggered from a gesture.</param>
        internal void ResetView(bool isFromResetGesture)
        {
            if (this.annotationsLayout != null)
            {
                // Annotations are always discarded on reset; the image view is then restored to
                // the editor's Source with no rotation or mirror.
                this.RemoveAnnotationLayout();
            }

            this.InvalidateMeasure();
            if (this.imageView != null)
            {
                if (this.imageEditorInfo?.Source == null)
                {
                    // With no Source there is nothing to show, so the image view is removed as
                    // well.
                    this.RemoveImageView();
                    this.RemoveAnnotationLayout();
                }
                else
                {
                    this.imageView.RotationX = 0;
                    this.imageView.RotationY = 0;
                    this.imageView.Rotation = 0;
                    if (this.imageView.Source != this.imageEditorInfo.Source)
                    {
                        this.imageView.Source = this.imageEditorInfo.Source;
                    }

                    this.imageView.ResetImage(isFromResetGesture);

                    if (isFromResetGesture)
                    {
                        // ImageLoaded is wired again because OnImageLoaded unsubscribes after the
                        // first load.
                        this.WireImageLoadedEvent();
                    }
                }
            }
            else
            {
                if (this.imageEditorInfo?.Source != null)
                {
                    this.AddImageView(this.imageEditorInfo!.Source);
                    this.RemoveAnnotationLayout();
                }
            }
        }

        /// <summary>
        /// Applies the given effect with the specified intensity.
        /// </summary>
        /// <param name="editorEffects">The effect to apply.</param>
        /// <param name="value">The intensity value of the effect.</param>
        /// <param name="format">The image file format.</param>
        internal async void ApplyEffects(ImageEffect editorEffects, double value, ImageFileType format)
        {
            if (this.imageView == null)
            {
                await Task.Delay(1);
                return;
            }

            var type = editorEffects.ToString() ?? string.Empty;
            // The file type from the toolbar actions is used; the format parameter is not read
            // here.
            this.imageView.ApplyEffect(type, value, this.toolbarActions.ImageFileType.ToString());
        }

        /// <summary>
        /// Starts an effect preview session.
        /// </summary>
        internal async void StartEffect()
        {
            if (this.imageView == null)
            {
                await Task.Delay(1);
                return;
            }

            this.imageView.StartEffect();
        }

        /// <summary>
        /// Ends the current effect preview session, optionally applying changes.
        /// </summary>
        /// <param name="isSave">True to apply the effect, false to roll back.</param>
        internal async void EndEffect(bool isSave)
        {
            if (imageView == null)
            {
                await Task.Delay(1);
                return;
            }

            var editedImage = this.imageView.EndEffect(isSave);

            // Add edit action to store for undo/redo feature.
            if (isSave)
            {
                var action = new EditorAction();
                action.Action = ToolbarAction.Effect;
                action.CachedImage = editedImage;
                // Only a saved effect is recorded, and the cached image is the one returned by
                // EndEffect.
                this.toolbarActions.PushUndoStack(action, canRecord: false);
            }
        }

        /// <summary>
        /// Adds a shape annotation to the image editor and attaches event subscriptions.
        /// </summary>
        /// <param name="shape">Shape type to add.</param>
        /// <param name="shapeSettings">Optional shape settings for newly created shapes.</param>
        /// <param name="undoAnnotationCache">Cache instance when restoring from undo/redo.</param>
        internal void AddShape(AnnotationShape shape, ImageEditorShapeSettings? shapeSettings, AnnotationCache? undoAnnotationCache = null)
        {
            if (this.annotationsLayout == null)
            {
                this.AddAnnotationLayout();
            }

            this.annotationsLayout?.AddShape(shape, shapeSettings, undoAnnotationCache);
        }

        /// <summary>
        /// Adds a custom view annotation (e.g., text) to the image editor.
        /// </summary>
        /// <param name="view">The custom view.</param>
        /// <param name="annotationSettings">Optional custom annotation settings.</param>
        /// <param name="undoAnnotationCache">Cache instance when restoring from undo/redo.</param>
        internal void AddCustomView(View view, ImageEditorAnnotationSettings? annotationSettings, AnnotationCache? undoAnnotationCache = null)
        {
            if (this.annotationsLayout == null)
            {
                this.AddAnnotationLayout();
            }

            this.annotationsLayout?.AddCustomView(view, annotationSettings, this.toolbarActions, undoAnnotationCache);
        }

        /// <summary>
        /// Deletes an annotation by ID or removes all annotations.
        /// </summary>
        /// <param name="removeAll">True to remove all annotations.</param>
        /// <param name="annotation">The annotation identifier to remove.</param>
        /// <param name="action">Optional editing action for undo support.</param>
        internal void DeleteAnnotation(bool removeAll, object? annotation = null, EditorAction? action = null)
        {
            if (this.annotationsLayout == null)
            {
                return;
            }

            // Deleting clears both unsaved-edit flags before the annotation is removed.
            this.toolbarActions.HasUnsavedEdits = false;
            this.toolbarActions.HasUnsavedDrawnAnnotations = false;
            this.annotationsLayout.DeleteAnnotation(removeAll, annotation, action);
            // When the last annotation is gone, the empty annotation layout is dropped. Later
            // additions create a new one on demand.
            if (this.annotationsLayout.Children.Count == 0)
            {
                this.RemoveAnnotationLayout();
            }
        }

        /// <summary>
        /// Removes the annotations layout from the image layout.
        /// </summary>
        internal void ClearAnnotations()
        {
            this.RemoveAnnotationLayout();
        }

        /// <summary>
        /// Clears selection from the active annotation.
        /// </summary>
        /// <param name="isPerformClick">True to simulate selection click behaviors.</param>
        internal void ClearSelection(bool isPerformClick = false)
        {
            this.annotationsLayout?.ClearSelection(isPerformClick);
        }

        /// <summary>
        /// Resets the current annotation and cleans up resources if no annotations remain.
        /// </summary>
        internal void ResetAnnotation()
        {
            if (this.annotationsLayout == null)
            {
                return;
            }

            // The layout is only dropped when the reset reported a change and nothing is left.
            if (this.annotationsLayout.ResetAnnotation() && this.annotationsLayout.Children.Count == 0)
            {
                this.RemoveAnnotationLayout();
            }
        }

        /// <summary>
        /// Performs undo or redo for an annotation action.
        /// </summary>
        /// <param name="action">The action details from undo/redo stack.</param>
        /// <param name="isUndo">True for undo, false for redo.</param>
        internal void UndoRedoShape(EditorAction action, bool isUndo)
        {
            if (action.AnnotationCache == null)
            {
                return;
            }

            var cacheAction = action.AnnotationCache.CacheAction;
            if (cacheAction == AnnotationCacheAction.Add || cacheAction == AnnotationCacheAction.Remove)
            {
                // Undoing an add and redoing a remove both delete the annotation. The opposite
                // cases re-create it from the cached details.
                if ((isUndo && cacheAction == AnnotationCacheAction.Add) || (!isUndo && cacheAction == AnnotationCacheAction.Remove))
                {
                    this.DeleteAnnotation(removeAll: false, annotation: action.AnnotationCache.AnnotationId, action: action);
                }
                else
                {
                    if (action.Action == ToolbarAction.Text)
                    {
                        this.AddText(null, null, action.AnnotationCache);
                    }
                    else if (action.Action == ToolbarAction.Shape)
                    {
                        this.AddShape(action.AnnotationCache.ShapeType, null, action.AnnotationCache);
                    }
                    else if (action.AnnotationCache.CustomView != null)
                    {
                        this.AddCustomView(action.AnnotationCache.CustomView, null, action.AnnotationCache);
                    }
                }
            }
            else
            {
                this.annotationsLayout?.UndoRedoShape(action, isUndo);
            }
        }

        /// <summary>
        /// Crops the image to the given rectangle and updates the image source.
        /// </summary>
        /// <param name="rect">The crop rectangle.</param>
        /// <param name="cropType">The crop shape type.</param>
        /// <param name="width">Requested width.</param>
        /// <param name="height">Requested height.</param>
        internal Task CropImageView(Rect rect, ImageCropType cropType, double width, double height)
        {
            return HandleTask();
            async Task HandleTask()
            {
                ImageSource? cropedSource = null;
                if (this.imageView == null && this.annotationsLayout == null)
                {
                    await Task.Delay(1);
                    return;
                }

                var editorAction = new EditorAction();
                editorAction.Action = ToolbarAction.Crop;

                if (this.imageView != null)
                {
                    // The bitmap from before the crop is kept on the action so that undo can
                    // restore it.
                    editorAction.CachedImage = this.imageView.GetImageBitmap();
                    cropedSource = this.imageView.GetCroppedImageSource(this.annotationsLayout, rect, cropType.ToString(), this.toolbarActions.ImageFileType.ToString());
                }
                else
                {
                    byte[]? bytes = null;
                    if (this.annotationsLayout == null)
                    {
                        await Task.Delay(1);
                        return;
                    }

                    // With no image view, the annotations themselves are the cropped content. At
                    // an odd quarter turn of this layout, its desired size is used with width and
                    // height swapped. Otherwise the annotation layout's desired size is used.
                    var contentSize = ((Math.Abs((this.Rotation / 90) % 2)) == 1) ? new Size(this.DesiredSize.Height, this.DesiredSize.Width) : this.annotationsLayout.DesiredSize;
                    using (var stream = NativeHelper.GetCroppedImageStream(this.annotationsLayout, rect, contentSize, cropType.ToString(), this.toolbarActions.ImageFileType.ToString()))
                    {
                        // The bytes are copied before the stream is disposed, and each call of the
                        // factory wraps them in a fresh MemoryStream, so the source can be read
                        // more than once.
                        bytes = ImageEditorHelper.GetImageStreamAsBytes(stream);
                        if (stream != null && stream != Stream.Null)
                        {
                            cropedSource = ImageSource.FromStream(() => new MemoryStream(bytes));
                        }
                    }
                }

                // Need to update the image view based on annotation cache.
                if (this.annotationsLayout != null)
                {
                    // The annotations are stored on the crop action and the layout is removed,
                    // because the crop bakes them into the new image. Undo re-creates them from
                    // this list.
                    editorAction.Annotations = this.annotationsLayout.GetAnnotationsDetails();
                    this.RemoveAnnotationLayout();
                }

                // This is pushed before the source is replaced; canRecord is false, as in the
                // other pushes in this class.
                this.toolbarActions.PushUndoStack(editorAction, canRecord: false);
                this.UpdateImageSoure(cropedSource);
                this.LayoutMeasure(width, height);
            }
        }

        /// <summary>
        /// Handles undo/redo for image crop actions.
        /// </summary>
        /// <param name="editorAction">The action representing crop.</param>
        /// <param name="isUndo">True for undo, false for redo.</param>
        internal async void UndoRedoCrop(EditorAction editorAction, bool isUndo)
        {
            await this.SetImageSourceFromCache(editorAction, isUndo);
            this.InvalidateMeasureContent();
            // On undo the annotations that the crop baked into the image are re-created as
            // separate annotations. On redo they are dropped again by removing the layout.
            if (editorAction.Annotations != null && isUndo)
            {
                // Need to add delay, otherwise when navigate between pages with image can throw exception sometimes.
                await Task.Delay(50);
                if (this.annotationsLayout != null)
                {
                    this.annotationsLayout.Children.Clear();
                }

                foreach (AnnotationCache annotationCache in editorAction.Annotations)
                {
                    if (annotationCache.AnnotationSettings is ImageEditorTextSettings)
                    {
                        this.AddText(null, null, annotationCache);
                    }
                    else if (annotationCache.AnnotationSettings is ImageEditorShapeSettings)
                    {
                        this.AddShape(annotationCache.ShapeType, null, annotationCache);
                    }
                    else if (annotationCache.CustomView != null)
                    {
                        View view = annotationCache.CustomView;
                        if (view != null)
                        {
                            // Custom views keep their platform handler from their earlier parent,
                            // so it is disconnected before the view is added to the new annotation
                            // layout.
                            if (view != null && view.Handler != null && view.Handler.PlatformView != null)
                            {
                                view.Handler?.DisconnectHandler();
                            }
                        }

                        this.AddCustomView(annotationCache.CustomView, null, annotationCache);
                        view = null;
                    }
                }
            }
            else
            {
                if (this.annotationsLayout != null)
                {
                    this.RemoveAnnotationLayout();
                }
            }
        }

        /// <summary>
        /// Handles undo/redo for annotation serialization operations.
        /// </summary>
        /// <param name="editorAction">The action representing serialization.</param>
        /// <param name="isUndo">True for undo, false for redo.</param>
        internal async void UndoRedoSerialize(EditorAction editorAction, bool isUndo)
        {
            if (editorAction.Annotations == null)
            {
                return;
            }

            if (isUndo)
            {
                // This matches the delay in UndoRedoCrop, which gives a pending layout pass time
                // to finish before annotations are removed.
                await Task.Delay(50);
                if (this.annotationsLayout != null)
                {
                    foreach (AnnotationCache annotationCache in editorAction.Annotations)
                    {
                        this.DeleteAnnotation(false, annotationCache.AnnotationId, editorAction);
                    }
                }
            }
            else
            {
                foreach (AnnotationCache annotationCache in editorAction.Annotations)
                {
                    if (annotationCache.AnnotationSettings is ImageEditorTextSettings)
                    {
                        // A text annotation is rebuilt against the current content size, because
                        // the view may have been resized since the deserialize step.
                        if (annotationCache.NewViewSize != this.contentSize)
                        {
                            annotationCache.NewViewSize = this.contentSize;
                        }

                        this.AddText(null, null, annotationCache);
                    }
                    else
                    {
                        this.AddShape(annotationCache.ShapeType, null, annotationCache);
                        if (annotationCache.ShapeType == AnnotationShape.Pen)
                        {
                            this.annotationsLayout?.ResetPathSelection();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the available size that the layout can use.
        /// </summary>
        /// <param name="size">The available size.</param>
        internal void UpdateAvailableSize(Size size)
        {
            if (this.availableSize != size)
            {
                // The layout is only remeasured when the size actually changes, but the new size
                // is stored either way.
                this.ComputeDesiredSize(size.Width, size.Height);
            }

            this.availableSize = size;
        }

        /// <summary>
        /// Gets the content size
        /// </summary>
        /// <returns>Returns the content size</returns>
        internal Size GetContentSize()
        {
            return this.contentSize;
        }

        /// <summary>
        /// Handles undo/redo for an image effect.
        /// </summary>
        /// <param name="editorAction">The action representing the effect.</param>
        /// <param name="isUndo">True for undo, false for redo.</param>
        internal async void UndoRedoEffect(EditorAction editorAction, bool isUndo)
        {
            await this.SetImageSourceFromCache(editorAction, isUndo);
            this.InvalidateMeasureContent();
        }

        /// <summary>
        /// Measures and arranges the layout explicitly and invalidates child image/annotation layouts.
        /// </summary>
        internal void InvalidateMeasureContent()
        {
            this.InvalidateMeasure();
            this.LayoutMeasure(availableSize.Width, availableSize.Height);
            if (this.imageView is IView imageView)
            {
                imageView.InvalidateMeasure();
                imageView.InvalidateArrange();
            }
        }

        /// <summary>
        /// Adds a text annotation to the image editor.
        /// </summary>
        /// <param name="text">Initial text.</param>
        /// <param name="textSettings">Optional text settings.</param>
        /// <param name="undoAnnotationCache">Cache instance when restoring from undo/redo.</param>
        internal void AddText(string? text, ImageEditorTextSettings? textSettings, AnnotationCache? undoAnnotationCache = null)
        {
            if (this.annotationsLayout == null)
            {
                this.AddAnnotationLayout();
            }

            this.annotationsLayout?.AddText(text, textSettings, this.toolbarActions, undoAnnotationCache);
        }

        /// <summary>
        /// Updates the z-index (element order) for annotations.
        /// </summary>
        /// <param name="isMoveAtFirst">True to move to first, false to move to last.</param>
        /// <param name="decrement">True to decrement; false to increment when supported.</param>
        internal void UpdateZIndex(bool isMoveAtFirst, bool decrement)
        {
            this.annotationsLayout?.UpdateZIndex(isMoveAtFirst, decrement);
        }

        /// <summary>
        /// Selects the specified annotation for editing and UI focus.
        /// </summary>
        /// <param name="annotation">The annotation identifier to select.</param>
        internal void SelectAnnotation(object annotation)
        {
            this.annotationsLayout?.SelectAnnotation(annotation);
        }

        /// <summary>
        /// Measures the layout to a size that fits within the provided available space.
        /// </summary>
        /// <param name="widthConstraint">The width constraint.</param>
        /// <param name="heightConstraint">The height constraint.</param>
        /// <returns>The desired measured size.</returns>
        internal override Size LayoutMeasure(double widthConstraint, double heightConstraint)
        {
            // Infinite constraints fall back to the last size passed to UpdateAvailableSize, and
            // negative values are clamped to zero below.
            var width = double.IsFinite(widthConstraint) ? widthConstraint : this.availableSize.Width;
            var height = double.IsFinite(heightConstraint) ? heightConstraint : this.availableSize.Height;

            // If the given size is negative value, then need to again calculate the available height , availabel width.
            width = (width > 0) ? width : 0;
            height = (height > 0) ? height : 0;

            // A quarter turn swaps width and height. For example, Rotation 90 gives (90 / 90) % 2
            // = 1, while Rotation 180 gives 0. Negative values such as -270 also give an absolute
            // value of 1.
            if (this.imageView != null && this.imageView.Rotation != 0 && Math.Abs((this.imageView.Rotation / 90) % 2) == 1)
            {
                var temHeight = height;
                height = width;
                width = temHeight;
            }

            var size = new Size(width, height);

            foreach (var child in this.Children)
            {
                if (child is ImageViewExt)
                {
                    // The image view sets contentSize, and later children are measured against it,
                    // so the annotation layout matches the image rather than the whole available
                    // area. This depends on the image view coming before the annotation layout in
                    // Children.
                    size = this.contentSize = child.Measure(width, height);
                    // The measure was done in the rotated frame, so the result is swapped back. A
                    // 300x200 measure at Rotation 90 is stored as a 200x300 content size.
                    if (this.imageView != null && this.imageView.Rotation != 0 && Math.Abs((this.imageView.Rotation / 90) % 2) == 1)
                    {
                        var measuredWidth = size.Width;
                        size.Width = size.Height;
                        size.Height = measuredWidth;
                        this.contentSize = size;
                    }
                }
                else
                {
                    child.Measure(size.Width, size.Height);
                }
            }

            return size;
        }

        /// <summary>
        /// Positions child elements within the image editor based on the specified bounds.
        /// </summary>
        /// <param name="bounds">The bounds in which child elements should be arranged.</param>
        /// <returns>The total size occupied by the arranged children.</returns>
        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            foreach (var child in this.Children)
            {
                child.Arrange(new Rect(0, 0, bounds.Width, bounds.Height));
            }

            return bounds.Size;
        }

        /// <summary>
        /// Creates the specific agent of the layout manager.
        /// </summary>
        /// <returns>Returns the layout manager agent.</returns>
        protected override ILayoutManager CreateLayoutManager()
        {
            return new ImageEditorLayoutManager(this);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Wires up the image loaded event to the provided image view.
        /// </summary>
        private void WireImageLoadedEvent()
        {
            if (this.imageView == null)
            {
                return;
            }

            // The handler is removed and then added again, so repeated calls never subscribe it
            // twice.
            this.imageView.ImageLoaded -= this.OnImageLoaded;
            this.imageView.ImageLoaded += this.OnImageLoaded;
        }

        /// <summary>
        /// Create the image view and assigns it to the image holder based on the source of the image.
        /// </summary>
        /// <param name="source">The source of the uploaded image.</param>
        private void AddImageView(ImageSource? source)
        {
            if (source != null)
            {
                this.imageView = new ImageViewExt()
                {
                    Source = source,
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                };
                this.WireImageLoadedEvent();
                this.Add(this.imageView);
            }
        }

        /// <summary>
        /// Handles the image loaded event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnImageLoaded(object? sender, EventArgs e)
        {
            if (this.imageView != null)
            {
                // A one-shot handler: each wiring raises ImageLoaded for only one load.
                this.imageView.ImageLoaded -= this.OnImageLoaded;
                this.imageEditorInfo?.RaiseImageLoaded();
            }
        }

        /// <summary>
        /// Flips the image upon the click event.
        /// </summary>
        /// <param name="flipDirection">The direction of the load.</param>
        private void FlipAnimation(ImageFlipDirection flipDirection)
        {
            ImageFlipDirection imageFlip = flipDirection;
            var isImageUpdated = false;
            var originalScaleX = this.ScaleX;
            var originalScaleY = this.ScaleY;
            // The animation value runs from 0 to 2 over 250 ms. From 0 to 1 the scale shrinks from
            // 1 to 0, and at the midpoint the view is mirrored while it is invisible. From 1 to 2
            // the scale grows back from 0 to 1. The finish callback restores the original scales
            // even when the animation is cancelled.
            this.Animate(
                "FlipAnimation",
                value =>
                {
                    double newScale;
                    if (value < 1)
                    {
                        newScale = 1 - value;
                    }
                    else
                    {
                        // The mirror toggles only once per animation, because this callback runs
                        // on every frame after the midpoint.
                        if (!isImageUpdated)
                        {
                            if (this.imageView != null)
                            {
                                if (imageFlip == ImageFlipDirection.Vertical)
                                {
                                    // The RotationX and RotationY values toggle between 0 and 180
                                    // and stand for the mirror state that RotateImage reads.
                                    this.imageView.RotationX = this.imageView.RotationX == 0 ? 180 : 0;
                                }
                                else
                                {
                                    this.imageView.RotationY = this.imageView.RotationY == 0 ? 180 : 0;
                                }
                            }

                            this.annotationsLayout?.TransformView(0, flipDirection);
                            isImageUpdated = true;
                        }

                        newScale = value - 1;
                    }

                    if (flipDirection == ImageFlipDirection.Vertical)
                    {
                        this.ScaleY = newScale;
                    }
                    else
                    {
                        this.ScaleX = newScale;
                    }
                },
                0,
                2,
                16,
                250,
                null,
                (value, finished) =>
                {
                    this.ScaleX = originalScaleX;
                    this.ScaleY = originalScaleY;
                });
        }

        /// <summary>
        /// Updates the image source based on the edited image.
        /// </summary>
        /// <param name="source">The edited image source.</param>
        private void UpdateImageSoure(ImageSource? source)
        {
            if (source == null)
            {
                return;
            }

            if (this.imageView == null)
            {
                this.AddImageView(source);
            }
            else
            {
                this.imageView.Source = source;
            }

            if (this.imageView != null)
            {
                // A new source already holds any earlier rotation, so the view transforms go back
                // to zero.
                this.imageView.Rotation = 0;
                this.imageView.RotationX = 0;
                this.imageView.RotationY = 0;
            }
        }

        /// <summary>
        /// Updates the image source using the cached bitmap for undo/redo operations.
        /// </summary>
        /// <param name="editorAction">The action providing the cached image.</param>
        /// <param name="isUndo">True for undo, false for redo.</param>
        private async Task SetImageSourceFromCache(EditorAction editorAction, bool isUndo)
        {
            if (this.imageView == null)
            {
                await Task.Delay(1);
                return;
            }

            // The image and the cache are swapped, so the action holds the other state for the
            // next call. After an undo it holds the edited image for redo, and after a redo it
            // holds the earlier image again.
            var currentImage = this.imageView.GetImageBitmap();
            if (editorAction.CachedImage != null)
            {
                this.imageView.SetNativeImage(editorAction.CachedImage);
            }
            else
            {
                // If no bitmap is cached, the editor's original Source is shown again, or the view
                // is removed when there is none.
                this.UpdateImageView();
            }

            editorAction.CachedImage = currentImage;
        }

        /// <summary>
        /// Handles the image layout size changed event.
        /// </summary>
        /// <param name="sender">The image layout instance.</param>
        /// <param name="e">The event args of select property changed.</param>
        private void OnImageLayoutSizeChanged(object? sender, EventArgs e)
        {
            // Size changes before the layout is loaded are not reported to the toolbar.
            if (this.IsLoaded)
            {
                this.toolbarActions.UpdateImageSizeChange();
            }
        }

        /// <summary>
        /// Removes the annotation layout from image editor layout.
        /// </summary>
        private void RemoveAnnotationLayout()
        {
            // The layout may already be detached, so Remove is only called when it is a child. The
            // selection is cleared before the reference is dropped.
            if (this.Children.Contains(this.annotationsLayout))
            {
                this.Remove(this.annotationsLayout!);
            }

            this.annotationsLayout?.ClearSelection();
            this.annotationsLayout = null;
        }

        /// <summary>
        /// Removes the image view from image editor layout.
        /// </summary>
        private void RemoveImageView()
        {
            if (this.Children.Contains(this.imageView))
            {
                this.Remove(this.imageView!);
            }

            this.imageView = null;
        }

        /// <summary>
        /// Updates the image view with the edited image.
        /// </summary>
        private void UpdateImageView()
        {
            if (this.imageView == null)
            {
                return;
            }

            if (this.imageEditorInfo?.Source != null)
            {
                this.imageView.Source = this.imageEditorInfo.Source;
            }
            else
            {
                this.RemoveImageView();
            }
        }

        /// <summary>
        /// Add the annotation layout inside the image layout.
        /// </summary>
        private void AddAnnotationLayout()
        {
            // The annotation layout is added after the image view, so it sits on top of it and is
            // measured second in LayoutMeasure.
            this.annotationsLayout = new AnnotationsLayout(this.imageEditorInfo!, this.toolbarActions);
            this.Add(this.annotationsLayout);
        }

        /// <summary>
        /// Gets the actual touch point related to the image layout.
        /// </summary>
        /// <param name="touchPoint">The current touch point.</param>
        /// <returns>The calculated touch point.</returns>
        private Point GetTouchPoint(Point touchPoint)
        {
            Point point = new Point();
            var zoomLevel = this.toolbarActions.GetCurrentZoomLevel();
            // The touch point is divided by the zoom level to bring it from screen space into this
            // layout's unscaled coordinates.
            point.X = touchPoint.X / zoomLevel;
            point.Y = touchPoint.Y / zoomLevel;

            double left;
            // At zoom 1 the offset is the layout's own frame position. When zoomed without a pan,
            // the scaled layout is centred in the available area. For example, with an available
            // width of 400, a Width of 300 and a zoom of 2, left = (400 - 600) / 2 = -100. Once
            // panned, the translation is taken as already part of the touch point.
            if (zoomLevel == 1)
            {
                left = this.Frame.X;
            }
            else if (this.TranslationX != 0)
            {
                left = 0;
            }
            else
            {
                left = (this.availableSize.Width - (this.Width * zoomLevel)) / 2;
            }

            double top;
            if (zoomLevel == 1)
            {
                top = this.Frame.Y;
            }
            else if (this.TranslationY != 0)
            {
                top = 0;
            }
            else
            {
                top = (this.availableSize.Height - (this.Height * zoomLevel)) / 2;
            }

            point.X -= left;
            point.Y -= top;
            return point;
        }

        /// <summary>
        /// Generates annotations from serialized data.
        /// </summary>
        /// <param name="data">The serialized annotations data.</param>
        /// <returns>The generated list of properties along with annotations (or) null, if no annotation was generated.</returns>
        private List<AnnotationCache>? GenerateAnnotations(AnnotationsData? data)
        {
            if (data == null || data.Annotations == null)
            {
                return null;
            }

            List<AnnotationCache> cacheList = new List<AnnotationCache>();
            foreach (AnnotationDetails details in data.Annotations)
            {
                // Each annotation is scaled against the current content size, so serialized
                // positions map onto the image as it is displayed now.
                details.NewViewSize = this.contentSize;
                AnnotationCache cache = SerializationHelper.GetAnnotationCache(details);

                // A None shape type marks a text annotation.
                if (details.AnnotationType != AnnotationShape.None)
                {
                    this.AddShape(cache.ShapeType, null, cache);
                    if (details.AnnotationType == AnnotationShape.Pen)
                    {
                        // A pen stroke is added in a selected state, so its selection is reset so
                        // that it does not stay selected after loading.
                        this.annotationsLayout?.ResetPathSelection();
                    }
                }
                else
                {
                    this.AddText(null, null, cache);
                }

                cacheList.Add(cache);
            }

            return cacheList;
        }

        /// <summary>
        /// Trigger the event to notify that the deserialization has been processed.
        /// </summary>
        private void RaiseAnnotationsDeserialized()
        {
            // With no annotation layout, for example when the stream held no data or no annotation
            // was added, the deserialized event is not raised.
            if (this.annotationsLayout == null)
            {
                return;
            }

            bool hasEventFired = false;

            // Handler instance so we can unsubscribe properly (lambdas can't unsubscribe directly)
            EventHandler? sizeChangedHandler = null;

            void RaiseEvent()
            {
                if (hasEventFired)
                {
                    return;
                }

                hasEventFired = true;
                // The handler is detached on the first raise so later resizes of the annotation
                // layout do not raise the event again.
                this.annotationsLayout!.SizeChanged -= sizeChangedHandler;
                this.Dispatcher?.Dispatch(() =>
                {
                    // Raised through the dispatcher so handlers run after the current layout pass
                    // instead of inside the SizeChanged callback.
                    this.imageEditorInfo!.RaiseAnnotationsDeserialized();
                });
            }

            // The handler is stored in a variable so the same delegate instance can be removed; a
            // new lambda passed to the -= operator would not match.
            sizeChangedHandler = (s, e) => RaiseEvent();
            this.annotationsLayout.SizeChanged += sizeChangedHandler;

            // Fallback in case SizeChanged never fires because the size is not changed
            this.Dispatcher?.Dispatch(RaiseEvent);
        }

        #endregion

        #endregion
    }
}
