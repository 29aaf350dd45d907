namespace MECore
{
    /// <summary>
    /// One point of a chart series. The editor's chart data-binds these properties by name.
    /// </summary>
    public class ChartPoint
    {
        public double Xvalue { get; set; }

        public double Yvalue { get; set; }

        public string Label { get; set; }

        public string Tooltip { get; set; }

        public string AnnotationPosX { get; set; }

        public string AnnotationPosY { get; set; }

        public string AnnotationValue { get; set; }

        /// <summary>
        /// Tag of the step the point belongs to.
        /// </summary>
        public string Tag { get; set; }
    }
}
