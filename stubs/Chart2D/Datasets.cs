// Stand-in for the chart library com.ixnerel.chart2dnet: datasets.
using System;
using System.Linq;

namespace com.ixnerel.chart2dnet
{
    /// <summary>Points with one x value and one y value per group (yData[group, point]).</summary>
    public class ChartDataset : ChartObj
    {
        public int numberDatapoints;
        public int autoScaleNumberGroups = 1;
        protected string datasetName = "";
        protected double[] xData = new double[0];
        protected double[,] yData = new double[1, 0];
        protected bool[] validData = new bool[0];
        protected int stackMode;

        protected void SetData(double[] x, double[,] y)
        {
            xData = x;
            yData = y;
            numberDatapoints = x.Length;
            autoScaleNumberGroups = y.GetLength(0);
            validData = Enumerable.Repeat(true, x.Length).ToArray();
        }

        public int NumberDatapoints { get { return numberDatapoints; } }
        public double[] XData { get { return xData; } }
        public double[] GetXData() { return xData; }
        public void SetValidData(int index, bool valid) { validData[index] = valid; }
        internal bool IsValid(int index) { return validData[index]; }
        internal double X(int index) { return xData[index]; }
        internal double Y(int group, int index) { return yData[group, index]; }
        public int GetStackMode() { return stackMode; }

        /// <summary>Axis 0 gives the x values, any other axis the y values of every group.</summary>
        public double GetDatasetMin(int axis) { return Values(axis).DefaultIfEmpty(0).Min(); }
        public double GetDatasetMax(int axis) { return Values(axis).DefaultIfEmpty(1).Max(); }

        /// <summary>For axis 0 as GetDatasetMin; otherwise over the per-point sums of the groups.</summary>
        public double GetGroupDatasetSumMin(int axis) { return axis == 0 ? GetDatasetMin(0) : Sums().DefaultIfEmpty(0).Min(); }
        public double GetGroupDatasetSumMax(int axis) { return axis == 0 ? GetDatasetMax(0) : Sums().DefaultIfEmpty(1).Max(); }

        private System.Collections.Generic.IEnumerable<double> Values(int axis)
        {
            return axis == 0 ? xData.Take(numberDatapoints) : yData.Cast<double>();
        }

        private System.Collections.Generic.IEnumerable<double> Sums()
        {
            return Enumerable.Range(0, numberDatapoints).Select(i => Enumerable.Range(0, yData.GetLength(0)).Sum(g => yData[g, i]));
        }
    }

    public class SimpleDataset : ChartDataset
    {
        public SimpleDataset() { }

        public SimpleDataset(string name, double[] x, double[] y)
        {
            datasetName = name;
            double[,] yy = new double[1, y.Length];
            for (int i = 0; i < y.Length; i++) yy[0, i] = y[i];
            SetData(x, yy);
        }

        public void AddDataPoint(double x, double y)
        {
            int n = numberDatapoints;
            double[,] yy = new double[1, n + 1];
            for (int i = 0; i < n; i++) yy[0, i] = yData[0, i];
            yy[0, n] = y;
            SetData(xData.Concat(new[] { x }).ToArray(), yy);
        }
    }

    public class GroupDataset : ChartDataset
    {
        protected GroupDataset() { }

        /// <summary>y holds one row per group: y[group, point].</summary>
        public GroupDataset(string name, double[] x, double[,] y)
        {
            datasetName = name;
            SetData(x, y);
        }

        public double GetGroupDatasetMin(int axis) { return GetDatasetMin(axis); }
        public double GetGroupDatasetMax(int axis) { return GetDatasetMax(axis); }
    }
}
