/*
 * Base for a scale's tick marks. It turns fractional tick lengths and widths into pixels relative
 * to a circular or linear scale, and builds the mark shape chosen by Shape, either directly or by
 * parsing XAML markup. It keeps the marks' fill, stroke and stroke thickness in step with this
 * element in two ways. Bind sets bindings on each shape, and property-changed callbacks walk
 * ShapeElements. A change of Shape calls the virtual UpdateTicksShape, which does nothing in this
 * class.
 */
using System;
using System.Collections.Generic;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Shapes;
using Visifire.Gauges.Commons.Converters;
using Visifire.Gauges.Commons;

namespace Visifire.Gauges
{
    #region Ticks
    #region Documentation

    /// <summary>
    /// The Ticks element of the Gauge
    /// </summary>

    #endregion Documentation

    #region Public Properties
    #region Ticks Class
	public abstract class Ticks : VisifireElement
    {
        #region Data Members

        /// <summary>
        /// The shapes drawn as marks; it may be null or hold null entries, and every loop over it
        /// checks for both.
        /// </summary>
        internal List<Shape> ShapeElements { get; set; }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets TickLengthInPixel
        /// </summary>
        /// <param name="tickLength">Tickness</param>
        internal static double GetTickLengthInPixel(double tickLength, Scale scale)
        {
            // tickLength is a fraction. Circular scales multiply it by half of OuterRadius, linear
            // ones by half the cross dimension (ActualWidth when vertical). 0.2 on a 100-wide
            // vertical scale is 10 pixels, and on OuterRadius 80 it is 8. The scale must be a
            // CircularScale for circular gauges and a LinearScale otherwise.
            double tickLengthInPixel = tickLength;

            double length = 0;
            if (scale.Gauge.Type == GaugeTypes.Circular)
            {
                length = (scale as CircularScale).OuterRadius / 2;
            }
            else
            {
                if ((scale as LinearScale).Orientation == Orientation.Vertical)
                    length = (scale as LinearScale).ActualWidth / 2;
                else
                    length = (scale as LinearScale).ActualHeight / 2;
            }


            tickLengthInPixel = tickLengthInPixel * (length);
            return tickLengthInPixel;
        }

        /// <summary>
        /// Gets TickWidth
        /// </summary>
        /// <param name="tickWidth">TickWidth</param>
        internal static double GetTickWidth(double tickWidth, Scale scale)
        {
            // Width is measured along the scale: a quarter of the length dimension, then halved
            // again. A linear scale therefore uses one eighth of ActualHeight (vertical) or
            // ActualWidth. For example, 0.1 on a 400-high vertical scale is 0.1 × 100 / 2 = 5
            // pixels, and on OuterRadius 80 it is 0.1 × 40 / 2 = 2.
            double tickWidthInPixel = tickWidth;

            double length = 0;
            if (scale.Gauge.Type == GaugeTypes.Circular)
            {
                length = (scale as CircularScale).OuterRadius / 2;
            }
            else
            {
                if ((scale as LinearScale).Orientation == Orientation.Vertical)
                {
                    length = (scale as LinearScale).ActualHeight / 2;
                    length = length / 2;
                }
                else
                {
                    length = (scale as LinearScale).ActualWidth / 2;
                    length = length / 2;
                }
            }


            tickWidthInPixel = tickWidthInPixel * (length) / 2;
            return tickWidthInPixel;
        }       
       
        #endregion

        #region Non-Internal Properties - Override Properties        

        #region BorderBrush CLASS

        /// <summary>
        /// Identifies the BorderBrush dependency property
        /// </summary>
        public static readonly DependencyProperty BorderBrushProperty =
            DependencyProperty.Register("BorderBrush",
                                        typeof(Brush),
                                        typeof(Ticks),
                                        new PropertyMetadata(null, OnBorderBrushPropertyChanged));

        /// <summary>
        /// Outline brush for the marks; its callback copies it to each shape's Stroke.
        /// </summary>
        public Brush BorderBrush
        {
            get
            {
                return (Brush)GetValue(BorderBrushProperty);
            }

            set
            {
                SetValue(BorderBrushProperty, value);
            }
        }

        #endregion BorderBrush CLASS

        #region BorderThickness CLASS
        
        /// <summary>
        /// Identifies the BorderThickness dependency property
        /// </summary>
        public static readonly DependencyProperty BorderThicknessProperty =
            DependencyProperty.Register("BorderThickness",
                                        typeof(Thickness),
                                        typeof(Ticks),
                                        new PropertyMetadata(new Thickness(0), OnBorderThicknessPropertyChanged));

        /// <summary>
        /// Only Left is used as the marks' stroke thickness: Thickness(2,0,0,0) gives a 2-pixel
        /// stroke, the default Thickness(0) none.
        /// </summary>
        public Thickness BorderThickness
        {
            get
            {
                return (Thickness)GetValue(BorderThicknessProperty);
            }

            set
            {
                SetValue(BorderThicknessProperty, value);
            }
        }
        #endregion BorderThickness CLASS        

        #region Shape

        public static readonly DependencyProperty ShapeProperty =
            DependencyProperty.Register("Shape",
                typeof(Shapes),
                typeof(Ticks),
                new PropertyMetadata(Shapes.Line, OnShapePropertyChanged));

        /// <summary>
        /// Chooses the mark built by GetShape; Line by default.
        /// </summary>
        public Shapes Shape
        {
            get
            {
                return (Shapes)GetValue(ShapeProperty);
            }
            set
            {
                SetValue(ShapeProperty, value);
            }
        }

        #endregion

        #endregion

        #endregion

        #region Non-Public Methods

        #region Non-Inherited Methods

        #region OnShapePropertyChanged

        private static void OnShapePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Ticks ticks = d as Ticks;
            // UpdateTicksShape is empty here, so a Shape change only has an effect in classes that
            // override it.
            ticks.UpdateTicksShape();
        }

        #endregion

        #region Event Handler

        #region OnBackgroundPropertyChanged

        /// <summary>
        /// Copies a new brush into Fill on every non-null shape.
        /// </summary>
        private static void OnBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Ticks ticks = d as Ticks;

            if (ticks.ShapeElements != null)
            {
                foreach (Shape shape in ticks.ShapeElements)
                {
                    if (shape != null)
                        shape.Fill = (Brush)e.NewValue;
                }
            }
        }

        #endregion

        #region OnBorderBrushPropertyChanged

        /// <summary>
        /// Copies a new brush into Stroke on every non-null shape.
        /// </summary>
        private static void OnBorderBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Ticks ticks = d as Ticks;
            if (ticks.ShapeElements != null)
            {
                foreach (Shape shape in ticks.ShapeElements)
                {
                    if (shape != null)
                        shape.Stroke = (Brush)e.NewValue;
                }
            }
        }

        #endregion

        #region OnBorderThicknessPropertyChanged

        private static void OnBorderThicknessPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Ticks ticks = d as Ticks;
            if (ticks.ShapeElements != null)
            {
                foreach (Shape shape in ticks.ShapeElements)
                {
                    if (shape != null)
                        shape.StrokeThickness = ((Thickness)e.NewValue).Left;
                }
            }
        }

        private void UpdateVisual(object newValue)
        {
            // Reapplies the current BorderThickness.Left to every non-null shape.
            if (ShapeElements != null)
            {
                foreach (Shape shape in ShapeElements)
                {
                    if (shape != null)
                        shape.StrokeThickness = BorderThickness.Left;
                }
            }
        }

        #endregion        
       
        #endregion
        #endregion
        #region Internal Methods


        /// <summary>
        /// Binds the Stroke of the shape to the dependency properties of this Control
        /// </summary>
        protected void Bind(Shape element)
        {
            // Three fresh bindings on this element: Fill follows Background, Stroke follows
            // BorderBrush, and StrokeThickness follows BorderThickness through
            // BorderThicknessConverter. All are TwoWay, so values written on the shape flow back
            // here.
            Binding binding = new Binding();
            binding.Path = new PropertyPath("Background");
            binding.Source = this;
            binding.Mode = BindingMode.TwoWay;
            element.SetBinding(Windows.UI.Xaml.Shapes.Shape.FillProperty, binding);

            binding = new Binding();
            binding.Path = new PropertyPath("BorderBrush");
            binding.Source = this;
            binding.Mode = BindingMode.TwoWay;
            element.SetBinding(Windows.UI.Xaml.Shapes.Shape.StrokeProperty, binding);

            binding = new Binding();
            binding.Path = new PropertyPath("BorderThickness");
            binding.Source = this;

            BorderThicknessConverter converter = new BorderThicknessConverter();
            binding.Mode = BindingMode.TwoWay;
            converter.Convert(BorderThickness, null, null, null);
            binding.Converter = converter;
            element.SetBinding(Windows.UI.Xaml.Shapes.Shape.StrokeThicknessProperty, binding);
        }

        /// <summary>
        /// Updates the ticks shape
        /// </summary>
        internal virtual void UpdateTicksShape()
        {

        }

        /// <summary>
        /// Gets the Shape Element corresponding to the Shape selected
        /// </summary>
        /// <returns>Shape Element corresponding to the Shape selected</returns>
        /// <remarks>
        /// This method generates a xaml string format and creates a corresponding shape element 
        /// through XamlReader.
        /// </remarks>
        protected Shape GetShape()
        {
            // Stays null unless one of the markup cases below sets it.
            string shapeString = null;

            switch (this.Shape)
            {
                // Circle is built directly as a 6 by 6 Ellipse with a transparent stroke and
                // returned early, so it never reaches the parser.
                case Visifire.Gauges.Shapes.Circle:
                    {
                        Shape shape = new Ellipse();
                        shape.Height = 6;
                        shape.Width = 6;
                        shape.Stroke = new SolidColorBrush(Colors.Transparent);
                        return shape;
                    }

                case Visifire.Gauges.Shapes.Cross:
                    {
                        // The markup carries the XAML namespace declarations that XamlReader.Load
                        // needs to resolve element names. Stretch="Fill" scales the path data into
                        // the given Height and Width.
                        shapeString = "<Path xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Height=\"6\" Width=\"6\" Fill=\"#FFFFFFFF\" Stretch=\"Fill\" Stroke=\"#FF000000\" Data=\"M126.66666,111 L156.33333,84.333336 M156.00032,111 L126.33299,84.667\" StrokeThickness=\"0.5\" />";
                    }
                    break;

                case Visifire.Gauges.Shapes.Diamond:
                    {
                        shapeString = "<Path xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Height=\"11\" Width=\"8\" Fill=\"#FFFFFFFF\" Stretch=\"Fill\" Stroke=\"#FF000000\" Data=\"M97.374908,52.791668 L94.541656,57.041668 L97.386475,61.010586 L100.59509,57.010422 z\" StrokeThickness=\"0.8\"/>";
                    }
                    break;

                case Visifire.Gauges.Shapes.Triangle:
                    {
                        shapeString = "<Path xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Height=\"8\" Margin=\"0,0,0,0\" Width=\"8\" Fill=\"#FFFFFFFF\" Stretch=\"Fill\" Stroke=\"#FF000000\" StrokeThickness=\"0.8\" Data=\"M158.89264,40.166725 L158.89264,46.921658 L168.00789,43.5 z\"/>";
                    }
                    break;

                case Visifire.Gauges.Shapes.Line:
                    {
                        // The Line mark is a bare Rectangle with no size of its own, so its extent
                        // comes from the caller or layout.
                        shapeString = "<Rectangle xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Stretch=\"Fill\" />";
                    }
                   break;
            }
            // Parses the markup chosen above and casts the result to Shape.
            return XamlReader.Load(shapeString) as Shape;            
        }

        #endregion

        #endregion  
    }
    #endregion //Ticks
    #endregion //Public Methods
}
