namespace Visifire.Gauges
{
    /// <summary>
    /// Kind of gauge. The member names must equal those of ScaleRepresentations (Scale.ValidateParent
    /// compares them by name).
    /// </summary>
    public enum GaugeTypes
    {
        Circular,
        Linear
    }

    /// <summary>
    /// Kind of scale; member names equal those of GaugeTypes.
    /// </summary>
    public enum ScaleRepresentations
    {
        Circular,
        Linear
    }

    /// <summary>
    /// Look of the gauge. Default is the plain look (full circular dial, or plain linear scale);
    /// the others change the defaults of ticks, needles, labels and the linear scale outline.
    /// </summary>
    public enum DefaultTemplates
    {
        Default,
        Thermometer,
        CircularGaugeHalfNStyle,
        CircularGaugeHalfEStyle,
        CircularGaugeHalfWStyle,
        CircularGaugeHalfSStyle,
        CircularGaugeQuarterNEStyle,
        CircularGaugeQuarterNWStyle,
        CircularGaugeQuarterSEStyle,
        CircularGaugeQuarterSWStyle
    }

    /// <summary>
    /// Placement of ticks, indicators and ranges relative to the scale.
    /// </summary>
    public enum PlacementTypes
    {
        Inside,
        Outside,
        Center
    }

    /// <summary>
    /// Placement of an indicator's label relative to the scale.
    /// </summary>
    public enum LabelStyles
    {
        Outside,
        Inside
    }

    /// <summary>
    /// Where a link opens; every target opens the address with the system launcher.
    /// </summary>
    public enum HrefTargets
    {
        _blank
    }

    /// <summary>
    /// Shapes of ticks and marker indicators.
    /// </summary>
    public enum Shapes
    {
        Circle,
        Cross,
        Diamond,
        Triangle,
        Line
    }

    /// <summary>
    /// Image format of an export.
    /// </summary>
    public enum ExportType
    {
        Jpg
    }
}
