using System;
using System.Collections.Generic;
using System.Drawing;
using ZenveNo.Logic.Tools;
using Rendering2;

namespace ZenveNo.MelleFen
{
    /// <summary>
    ///     Every guiElement, for example the curves, the axes and the markers are an
    ///     instance of this class.
    /// </summary>
    public abstract class GuiElement : IDisposable
    {
        /// <summary>
        ///     Determines if this GuiElement will not be visible.
        ///     Everything else in memory isn't changed!
        /// </summary>
        protected bool hidden;

        private List<IDisposable> disposables = new List<IDisposable>();
        private bool disposed;
        private readonly int autoDisposeId;
        protected internal Chart parent;
        protected internal CoordinateSystem coordinateSystem;
        protected internal Color color;
        protected internal Rectangle coordRect;

        /// <summary>
        ///     There was a change in the UI.
        /// </summary>
        protected internal bool uiChanged;

        internal abstract void UpdateGeometry(DrawingStrategy drawingStrategy);
        internal abstract void Draw(DrawingStrategy drawingStrategy);

        /// <summary>
        ///     Initializes a new instance of the <see cref="GuiElement" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        internal GuiElement(Chart parent)
        {
            color = Color.Black;
            uiChanged = true;
            // The element is registered with AutoDispose here, and the id is removed again in
            // DoDispose.
            autoDisposeId = AutoDispose.Add(this);
            this.parent = parent;
            // This is a virtual call from the constructor, so overrides run before derived
            // constructor bodies. They see field initializers but not values assigned in those
            // bodies.
            AttachToChart(parent);
        }

        internal virtual void RefreshLayout(DrawingStrategy drawingStrategy)
        {
            Rectangle rect = drawingStrategy.OuterBounds;
            // Geometry is rebuilt only when the plot rectangle moved or a change was flagged. The
            // flag is cleared in both cases.
            if (coordRect != rect || uiChanged)
            {
                coordRect = rect;
                UpdateGeometry(drawingStrategy);
            }
            uiChanged = false;
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this <see cref="GuiElement" /> was hidden.
        /// </summary>
        /// <value><c>true</c> if hidden; otherwise, <c>false</c>.</value>
        public bool Hidden
        {
            get { return hidden; }
            set { hidden = value; }
        }

        /// <summary>
        ///     Gets the parent control that contains the element.
        /// </summary>
        /// <value>The parent.</value>
        public Chart Parent
        {
            get { return parent; }
        }

        internal void RequestRedraw(bool value)
        {
            // This only raises the flag; RefreshLayout is what clears it.
            if (value) uiChanged = true;
        }

        internal virtual void OnInitialized()
        {
        }

        internal virtual void AttachToChart(Chart parent)
        {
            uiChanged = true;
        }

        /// <summary>
        ///     Disposes the native resources of the GuiElement.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Dispose()
        /// </summary>
        private void Dispose(bool disposing)
        {
            // DoDispose runs at most once however often Dispose is called.
            if (disposed) return;
            DoDispose();
            disposed = true;
        }

        protected virtual void DoDispose()
        {
            AutoDispose.Remove(autoDisposeId);
            // Null entries are skipped; the list is emptied afterwards.
            foreach (IDisposable obj in disposables)
                if (obj != null)
                    obj.Dispose();
            disposables.Clear();
            parent = null;
        }

        /// <summary>
        /// The old member is unregistered and disposed, and the new one is registered in its place.
        /// Passing null releases the old one and leaves the member null.
        /// </summary>
        protected void CreateNewDisposable<T>(T newObject, ref T member)
            where T : IDisposable
        {

            if (member != null)
            {
                disposables.Remove(member);
                member.Dispose();
            }
            if (newObject != null)
                disposables.Add(newObject);
            member = newObject;
        }

        protected void AddDisposable(IDisposable newObject)
        {
            if (newObject != null)
                disposables.Add(newObject);
        }

        protected void RemoveDisposable(IDisposable oldObject)
        {
            if (oldObject != null)
            {
                disposables.Remove(oldObject);
                oldObject.Dispose();
            }
        }
    }
}
