using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Specifies annotation cache class
    /// </summary>
    internal class AnnotationCache
    {
        /// <summary>
        /// Specifies relative rect 
        /// </summary>
        internal Rect? RelativeRect { get; set; }

        /// <summary>
        /// Specifies annotation settings
        /// </summary>
        internal ImageEditorAnnotationSettings AnnotationSettings { get; set; }

        /// <summary>
        /// Specifies annotation margin 
        /// </summary>
        internal Thickness AnnotationMargin { get; set; }

        /// <summary>
        /// Specifies shape type 
        /// </summary>
        internal AnnotationShape ShapeType { get; set; }

        /// <summary>
        /// Identifies which annotation this cache entry belongs to when a step is undone or redone.
        /// </summary>
        internal object AnnotationId { get; set; }

        /// <summary>
        /// Specifies custom view
        /// </summary>
        internal View CustomView { get; set; }

        /// <summary>
        /// Specifies custom view margin
        /// </summary>
        internal Thickness CustomViewMargin { get; set; }

        /// <summary>
        /// Specifies custom view size
        /// </summary>
        internal Size CustomViewSize { get; set; }

        /// <summary>
        /// Specifies which action performed related to annotation
        /// </summary>
        internal AnnotationCacheAction CacheAction { get; set; }

        /// <summary>
        /// Specifies path list
        /// </summary>
        internal List<PathF>? PathList { get; set; }

        /// <summary>
        /// Specifies Polyshape points
        /// </summary>
        internal PointCollection PolyShapePoints { get; set; }

        /// <summary>
        /// Specifies Line starting index
        /// </summary>
        internal int LineStaringIndex { get; set; }

        /// <summary>
        /// Specifies Text
        /// </summary>
        internal string? Text { get; set; }

        /// <summary>
        /// Specifies text scale
        /// </summary>
        internal double TextScale { get; set; }

        /// <summary>
        /// Specifies Rotation angle
        /// </summary>
        internal double Rotation { get; set; }

        /// <summary>
        /// Specifies the old view size
        /// </summary>
        internal Size OldViewSize { get; set; }

        /// <summary>
        /// Specifies the new view size
        /// </summary>
        internal Size NewViewSize { get; set; }

        /// <summary>
        /// Specifies the old zIndex
        /// </summary>
        internal int OldZIndex { get; set; }

        /// <summary>
        /// Specifies current zIndex
        /// </summary>
        internal int CurrentZIndex { get; set; }
    }
}
