// Indicator.cs imports this namespace; nothing in it is used, so it only needs to exist.
namespace Visifire.Gauges.Commons.VisualElements
{
}
