using System;
using System.Drawing;

namespace PzlPaint
{
    /// <summary>
    /// One entry of a puzzle window's history. A plain GridData changes no cell and stands first
    /// in every history as its sentinel.
    /// </summary>
    public class GridData
    {
        public GridData Clone()
        {
            return (GridData)MemberwiseClone();
        }

        public override string ToString()
        {
            return "(Start)";
        }
    }

    /// <summary>
    /// A character put on every cell from spt to ept.
    /// </summary>
    public class StampGridData : GridData
    {
        public char c;
        public PencilColor color;
        public CharRotate rotate;
        public Point spt, ept;
    }

    /// <summary>
    /// A word written from spt, one character a cell, in the direction that rotate gives.
    /// </summary>
    public class KeywordGridData : GridData
    {
        public string text;
        public PencilColor color;
        public CharRotate rotate;
        public Point spt;
    }

    /// <summary>
    /// A line between two cell corners or cell centres (halves), in cell units.
    /// </summary>
    public class LineGridData : GridData
    {
        public PointF spt, ept;
        public PencilColor color;
    }

    /// <summary>
    /// A character put on every cell whose number is the group number.
    /// </summary>
    public class FillCharGridData : GridData
    {
        public ushort number;
        public char c;
        public PencilColor color;
        public CharRotate rotate;
    }

    /// <summary>
    /// What one cell shows once the history is applied. Transparent line colours draw no line.
    /// </summary>
    public class ShowGridData
    {
        public char c;
        public PencilColor charcolor;
        public CharRotate charrotate;
        public PencilColor leftlinecolor, toplinecolor;
        public PencilColor cleftlinecolor, ctoplinecolor, crightlinecolor, cbottomlinecolor;
    }

    /// <summary>
    /// One cell's character and group number, handed to the dictionary search.
    /// </summary>
    public class SquareDicData
    {
        public char c;
        public int n;
    }
}
