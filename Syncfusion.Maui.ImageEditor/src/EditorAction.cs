using Android.Graphics;
using System.Collections.Generic;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Specifies editor action class
    /// </summary>
    internal class EditorAction
    {
        /// <summary>
        /// Backing field of the RotationY property.
        /// </summary>
        private double _rotationY;

        /// <summary>
        /// Specifies image rotation
        /// </summary>
        internal double Rotation { get; set; }

        /// <summary>
        /// Specifies rotation on X direction
        /// </summary>
        internal double RotationX { get; set; }

        /// <summary>
        /// Specifies rotation on Y direction
        /// </summary>
        internal double RotationY {
            // Callers can assign a Y rotation to the step and read it back.
            get
            {
                return this._rotationY;
            }
            set
            {
                this._rotationY = value;

            }
        }

        /// <summary>
        /// Gets or sets the action of the editor
        /// </summary>
        internal ToolbarAction? Action { get; set; }

        /// <summary>
        /// Gets or sets action related annotation cache
        /// </summary>
        internal AnnotationCache AnnotationCache { get; set; }

        /// <summary>
        /// Gets or sets cached bitmap
        /// </summary>
        internal Bitmap? CachedImage { get; set; }

        /// <summary>
        /// Stores the annotation of editor
        /// </summary>
        internal List<AnnotationCache>? Annotations { get; set; }
    }
}
