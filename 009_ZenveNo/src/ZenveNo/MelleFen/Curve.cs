/*
 * Base class for a data series shown in a Chart: it holds the point list, the curve type fixed at
 * construction, and a colour. Changes to data or colour set uiChanged; replacing the list through
 * DataList also asks the parent chart to update its UI through DataChanged. Subclasses can
 * override the coordinate system, Color and OnCurveChanged.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using ZenveNo.GeneralSuiteAndModuleInterface;

namespace ZenveNo.MelleFen
{
    public abstract class Curve : GuiElement
    {
        internal IList<XYPoint> dataPoints;

        private readonly CurveType curveType;

        [MethodImpl(MethodImplOptions.NoInlining)] 
        internal virtual void OnCurveChanged() { }
        
        /// <summary>
        /// Gets\sets the coordinate system for this graph.
        /// </summary>
        public virtual CoordinateSystem CoordinateSystem
        {
            [MethodImpl(MethodImplOptions.NoInlining)] 
            get { return coordinateSystem; }
            [MethodImpl(MethodImplOptions.NoInlining)] 
            set { coordinateSystem = value; }
        }

        /// <summary>
        /// Gets or sets this Graphs data.
        /// </summary>
        public IList<XYPoint> DataList        {
            [MethodImpl(MethodImplOptions.NoInlining)] 
            get
            {
                lock (this)
                {
                    // The list is created on first read with room for 256 points, so a caller can
                    // add points to it without assigning a list first.
                    if (dataPoints == null) 
                        dataPoints = new List<XYPoint>(256);
                }
                // uiChanged is set on every read because the caller receives the live list and may
                // edit it.
                uiChanged = true;

                return dataPoints;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] 
            set { 
                lock (this)
                {
                    dataPoints = value;

                    // Called inside the lock, so the parent's UpdateUi runs while this curve is
                    // still locked.
                    DataChanged();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public void DataChanged()
        {
            uiChanged = true;
            // Callers that edit the list returned by DataList can call this afterwards so the
            // chart redraws.
            parent.UpdateUi();
        }

        /// <summary>
        /// Available curve types for this graphic.
        /// </summary>
        public CurveType CurveType
        {
            [MethodImpl(MethodImplOptions.NoInlining)] 
            get { return curveType; }
        }

        /// <summary>
        /// Graphics parent.
        /// </summary>
        public Chart Parent
        {
            [MethodImpl(MethodImplOptions.NoInlining)] 
            get { return parent; }
        }

        /// <summary>
        /// Gets\sets graph's color.
        /// </summary>
        public virtual Color Color
        {
            [MethodImpl(MethodImplOptions.NoInlining)] 
            get { return color; }
            [MethodImpl(MethodImplOptions.NoInlining)] 
            set { 
                color = value;
                uiChanged = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        protected override void DoDispose()
        {
            base.DoDispose();            
            // The point list is only dropped here; reading DataList afterwards creates a new empty
            // list.
            dataPoints = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        internal Curve(Chart parent, CurveType curveType)
            : base(parent)
        {
            this.curveType = curveType;
        }
    }
}
