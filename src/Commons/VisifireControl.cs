namespace Visifire.Gauges.Commons
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Windows.UI;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Media;
    using Windows.UI.Xaml.Input;
    using Windows.UI.Xaml.Printing;
    using Windows.Graphics.Imaging;
    using Windows.Graphics.Printing;
    using Windows.Storage.Streams;
    using Windows.UI.Xaml.Media.Imaging;
    using Windows.Foundation;
    using Windows.ApplicationModel;

    /// <summary>
    /// Base class for the gauge controls
    /// </summary>
    public class VisifireControl : VisifireElement
    {
        #region Public Properties

        /// <summary>
        /// Enables or disables the tool tip
        /// </summary>
        public bool ToolTipEnabled
        {
            get
            {
                return (bool)GetValue(ToolTipEnabledProperty);
            }
            set
            {
                SetValue(ToolTipEnabledProperty, value);
            }
        }

        /// <summary>
        /// Show the save icon button
        /// </summary>
        public bool ToolBarEnabled
        {
            get
            {
                return (bool)GetValue(ToolBarEnabledProperty);
            }
            set
            {
                SetValue(ToolBarEnabledProperty, value);
            }
        }

        #endregion Public Properties

        #region Static Functions

        /// <summary>
        /// Event Handler which gets called when PropertyChanged event on ToolBarEnabledProperty is being called
        /// </summary>
        /// <param name="d">Reference to Chart object</param>
        /// <param name="e">PropertyChanged event argumanets</param>
        static void OnToolBarEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A non-Gauge sender is ignored.
            Gauge gauge = d as Gauge;
            if (gauge != null)
            {
                // When the toolbar is turned on and the frame has no background, a transparent
                // brush is set. A transparent brush is hit-testable where null is not, so pointer
                // events over empty areas can show the toolbar. It is also recorded in
                // _internalFrameBackground.
                if ((bool)e.NewValue == true)
                {
                    if ((gauge.GetValue(Gauge.FrameBackgroundProperty) == null) ||
                        (gauge.GetValue(Gauge.FrameBackgroundProperty) ==
                        new SolidColorBrush(Windows.UI.Colors.Transparent)))
                    {
                        gauge.FrameBackground = new SolidColorBrush(Windows.UI.Colors.Transparent);
                        gauge._internalFrameBackground = new SolidColorBrush(Windows.UI.Colors.Transparent);
                    }
                }
                else
                {
                    // The background is cleared only if it is the transparent brush set above. A
                    // background the user chose is left alone.
                    if (Graphics.AreBrushesEqual(gauge._internalFrameBackground, new SolidColorBrush(Windows.UI.Colors.Transparent)))
                    {
                        gauge.FrameBackground = null;
                        gauge._internalFrameBackground = null;
                    }
                }
            }
        }

        #endregion Static Functions

        #region Private Functions

        /// <summary>
        /// Loads Save icon on toolbar
        /// </summary>
        void LoadSaveIcon()
        {
            // The control's own handlers read the current icon, so they are attached with the
            // first icon only and do not pile up when the toolbar is loaded again.
            bool firstLoad = _saveIconImage == null;

            _saveIconImage = new Image();
            _saveIconImage.HorizontalAlignment = HorizontalAlignment.Right;
            _saveIconImage.VerticalAlignment = VerticalAlignment.Center;
            _saveIconImage.Margin = new Thickness(2, 0, 0, 0);
            _saveIconImage.Height = _saveIconImage.Width = 14;

            // The toolbar icon shows only while the pointer is over the control and ToolBarEnabled
            // is true. It is hidden again on exit.
            if (firstLoad)
            {
                this.PointerMoved += (sender, e) =>
                {
                    _saveIconImage.Visibility = ToolBarEnabled ? Windows.UI.Xaml.Visibility.Visible : Windows.UI.Xaml.Visibility.Collapsed;
                };

                this.PointerExited += (sender, e) =>
                {
                    _saveIconImage.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                };
            }

            _saveIconImage.PointerMoved += (sender, e) =>
            {
                _toolTip.Text = "Export as image";
                _toolTip.Show();
                UpdateToolTipPosition(sender, e);
                // The icon's own text stands: the gauge's tooltip handler must not overwrite it.
                e.Handled = true;
            };

            _saveIconImage.PointerExited += (sender, e) =>
            {
                _toolTip.Text = "";
                _toolTip.Hide();
            };

            _saveIconImage.PointerReleased += (sender, e) =>
            {
                // Passing a null path with showDialog true leaves the choice of target to Save.
                Save(null, ExportType.Jpg, true);
            };

            Graphics.SetImageSource(_saveIconImage, "Visifire.Gauges.save_icon.png");

            _saveIconImage.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
            _toolbarContainer.Children.Add(_saveIconImage);
        }

        /// <summary>
        /// Loads Print Icon on toolbar
        /// </summary>
        void LoadPrintIcon()
        {
            // As for the save icon, the control's own handlers are attached with the first icon only.
            bool firstLoad = _printIconImage == null;

            _printIconImage = new Image();
            _printIconImage.HorizontalAlignment = HorizontalAlignment.Right;
            _printIconImage.VerticalAlignment = VerticalAlignment.Center;
            _printIconImage.Margin = new Thickness(2, 0, 0, 0);
            _printIconImage.Stretch = Windows.UI.Xaml.Media.Stretch.Fill;
            _printIconImage.Width = 14;
            _printIconImage.Height = 12;

            if (firstLoad)
            {
                this.PointerMoved += (sender, e) =>
                {
                    _printIconImage.Visibility = ToolBarEnabled ? Windows.UI.Xaml.Visibility.Visible : Windows.UI.Xaml.Visibility.Collapsed;
                };

                this.PointerExited += (sender, e) =>
                {
                    _printIconImage.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                };
            }

            _printIconImage.PointerMoved += (sender, e) =>
            {
                _toolTip.Text = "Print Gauge";
                _toolTip.Show();
                UpdateToolTipPosition(sender, e);
                // The icon's own text stands: the gauge's tooltip handler must not overwrite it.
                e.Handled = true;
            };

            _printIconImage.PointerExited += (sender, e) =>
            {
                _toolTip.Text = "";
                _toolTip.Hide();
            };

            _printIconImage.PointerReleased += (sender, e) =>
            {
                // This stops the release from bubbling up to the gauge and its own pointer
                // handlers.
                e.Handled = true;
                // A fresh PrintDocument and PrintTaskRequested handler must exist before the print
                // UI is shown, because the dialog raises PrintTaskRequested.
                InitializePrinting();
                this.Print();
            };

            Graphics.SetImageSource(_printIconImage, "Visifire.Gauges.print_icon.png");
            
            _printIconImage.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
            _toolbarContainer.Children.Add(_printIconImage);
        }

        /// <summary>
        /// Prepare the print document
        /// </summary>
        protected void InitializePrinting()
        {
            // Create a PrintDocument object
            printDocument = new Windows.UI.Xaml.Printing.PrintDocument();

            // Add handler for the AddPage event
            printDocument.AddPages += new AddPagesEventHandler(printDoc_AddPages);

            // Add handler for the Paginate event
            printDocument.Paginate += new PaginateEventHandler(printDoc_Paginate);

            // Add handler for the GetPreviewPage event
            printDocument.GetPreviewPage += new GetPreviewPageEventHandler(printDoc_GetPreviewPage);

            // Unsubscribe from the previous PrintManager's PrintTaskRequested event
            if (printManager != null)
                printManager.PrintTaskRequested -= printManager_PrintTaskRequested;

            // Get instance of the printManager
            printManager = PrintManager.GetForCurrentView();

            printManager.PrintTaskRequested += printManager_PrintTaskRequested;
        }

        /// <summary>
        /// Called when print button is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void printManager_PrintTaskRequested(Windows.Graphics.Printing.PrintManager sender, Windows.Graphics.Printing.PrintTaskRequestedEventArgs e)
        {           
            // This is declared null first so the source-requested delegate can capture it. That
            // delegate runs only after CreatePrintTask has returned and assigned it.
            PrintTask printTask = null;

            // Register for our printpage event         
            printTask = e.Request.CreatePrintTask("Visifire Gauge", delegate(PrintTaskSourceRequestedArgs sourceRequested)
            {
                // A failed print is rethrown on the UI dispatcher, so the error surfaces on the UI
                // thread rather than inside the print task callback.
                printTask.Completed += async (s, args) =>
                {
                    if (args.Completion == Windows.Graphics.Printing.PrintTaskCompletion.Failed)
                    {
                        await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, delegate
                        {
                            throw new Exception("Failed to print.");
                        });
                    }
                };

                // The document source is handed over on the UI thread, because printDocument is a
                // XAML object created there.
                SetSource(sourceRequested);
            });
        }

        //Sets the source provided by PrintPageTask 
        private async void SetSource(Windows.Graphics.Printing.PrintTaskSourceRequestedArgs sourceRequested)
        {
            // The request returns before the UI thread has run, so a deferral keeps it open until
            // the source is set.
            var deferral = sourceRequested.GetDeferral();

            // We pass our document source here 
            await this.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, 
                delegate
                {
                    sourceRequested.SetSource(this.printDocument.DocumentSource);
                });

            deferral.Complete();
        }        

        /// <summary>
        /// Get preaparation for print source
        /// </summary>
        /// <param name="e"></param>        
        void GetPrintSource(PrintTaskSourceRequestedArgs e)
        {
            e.SetSource(this.printDocument.DocumentSource);
        }

        /// <summary>
        /// Perform print operation.
        /// </summary>
        public virtual async void Print()
        {                      
            await PrintManager.ShowPrintUIAsync();
        }

        void printDoc_GetPreviewPage(object sender, GetPreviewPageEventArgs e)
        {
            // PageNumber is 1-based, while printPages is 0-based.
            this.printDocument.SetPreviewPage(e.PageNumber, this.printPages[e.PageNumber - 1]);
        }

        void printDoc_Paginate(object sender, Windows.UI.Xaml.Printing.PaginateEventArgs e)
        {
            // The page list is built only once. Its single page is this control, so later
            // paginations reuse it.
            if (this.printPages == null)
            {
                this.printPages = new List<UIElement>();
                this.printPages.Add(this);                
            }      
            
            // The count is reported as Intermediate.
            printDocument.SetPreviewPageCount(printPages.Count, Windows.UI.Xaml.Printing.PreviewPageCountType.Intermediate);           
        }

        void printDoc_AddPages(object sender, Windows.UI.Xaml.Printing.AddPagesEventArgs e)
        {
            for (int i = 0; i < printPages.Count; i++)
                printDocument.AddPage(printPages[i]);

            // AddPagesComplete must follow all AddPage calls, or the print system keeps waiting
            // for pages.
            this.printDocument.AddPagesComplete();
        }

        /// <summary>
        /// Create watermark as per type of control and its values
        /// </summary>
        /// <param name="type"></param>
        protected virtual void LoadWm(GaugeTypes type)
        {
            // Each byte becomes one char, so the values must stay in the single-byte range.
            CreateWmElement(type, new string(wmRegVal.Select(ch => Convert.ToChar(ch)).ToArray()), new string(wmLinkVal.Select(ch => Convert.ToChar(ch)).ToArray()));
        }

        /// <summary>
        /// Create the final element contained the WM text and attached place
        /// </summary>
        /// <param name="type"></param>
        /// <param name="text"></param>
        /// <param name="href"></param>
        protected void CreateWmElement(GaugeTypes type, string text, string href)
        {
            _wMElement = new TextBlock();
            _wMElement.Text = text;
            _wMElement.Tag = "Watermark";
            _wMElement.Foreground = new SolidColorBrush(Windows.UI.Color.FromArgb(255, 150, 150, 150));
            _wMElement.FontSize = 10;

            // The watermark opens its link in a new window.
            AttachHref(_wMElement, href, HrefTargets._blank);
            
            // Circular gauges place the watermark in the centred container. Other types place it
            // on the toolbar.
            if (type == GaugeTypes.Circular)
                _wMContainer4CircularGauge.Children.Add(_wMElement);
            else
                _toolbarContainer.Children.Add(_wMElement);
        }

        private double GetDefaultFontSize4Watermark(GaugeTypes type, Size size)
        {
            double value = 0; 
            
            // Worked example: for a 240 x 360 gauge, Min is 240, and 240 / 12 = 20. Halved this
            // gives a font size of 10, which lies inside the 9..15 band.
            var tmp = Math.Min(size.Width, size.Height) / 12;           

            value = tmp / 2;
                     
            // The size is clamped to 9..15. A 120-pixel gauge gives 5, which becomes 9. A
            // 480-pixel gauge gives 20, which becomes 15.
            if (value < 9) 
                value = 9;
            else if (value > 15)
                value = 15;         

            return value;
        }

        protected virtual void Save(string path, ExportType exportType, bool showDialog)
        {            
            // The save icon and tooltip are hidden, and layout is applied at once, before any
            // export in an override. This keeps them out of the captured image.
            if (_saveIconImage != null)
            {
                _saveIconImage.Visibility = Visibility.Collapsed;
                _toolTip.Hide();
                _toolbarContainer.UpdateLayout();
            }           
        }

        /// <summary>
        /// Relocate the watermark element
        /// </summary>
        internal void RelocateWm(GaugeTypes type, Size newSize)
        {
            if (type == GaugeTypes.Circular)
            {
                if (_wMContainer4CircularGauge != null)                
                    _wMContainer4CircularGauge.Margin = new Thickness(0, newSize.Height / 4, 0, 0);                

                // The font size follows the new size, using the 9..15 clamp.
                _wMElement.FontSize = GetDefaultFontSize4Watermark(type, newSize);
            }
            else
                _wMElement.FontSize = GetDefaultFontSize4Watermark(type, newSize);
        }

        /// <summary>
        /// Load the toolbar container and the save icon
        /// </summary>
        protected void LoadToolBar(GaugeTypes type)
        {
            if (_toolbarContainer == null)
            {
                _toolbarContainer = new StackPanel();
                _toolbarContainer.Orientation = Orientation.Horizontal;
                _toolbarContainer.HorizontalAlignment = HorizontalAlignment.Right;
                _toolbarContainer.VerticalAlignment = VerticalAlignment.Top;
                _toolbarContainer.Margin = new Thickness(0, 3, 5, 0);
                // The high ZIndex keeps the toolbar above the gauge content.
                _toolbarContainer.SetValue(Canvas.ZIndexProperty, 90000);                
            }

            if (type == GaugeTypes.Linear)
            {                
                // When the gauge becomes Linear, the centred watermark container is removed. The
                // watermark then goes on the toolbar through LoadWm.
                if (_wMContainer4CircularGauge != null && _gaugeArea.Children.Contains(_wMContainer4CircularGauge))
                    _gaugeArea.Children.Remove(_wMContainer4CircularGauge);

                if (_saveIconImage != null && _toolbarContainer.Children.Contains(_saveIconImage))
                    _toolbarContainer.Children.Remove(_saveIconImage);

                LoadWm(type);
            }
            
            // The icons of an earlier call are taken off, so each is on the toolbar once.
            _toolbarContainer.Children.Remove(_saveIconImage);
            _toolbarContainer.Children.Remove(_printIconImage);

            LoadSaveIcon();
            LoadPrintIcon();

            // The container is added only once, even if LoadToolBar runs again.
            if (!_gaugeInner.Children.Contains(_toolbarContainer))
                _gaugeInner.Children.Add(_toolbarContainer);
        }

        protected void LoadWatermark4CircularGauge(GaugeTypes type)
        {
            if (type == GaugeTypes.Circular)
            {
                if (_wMElement != null)
                {
                    // Every TextBlock is removed from the toolbar, so the watermark appears only
                    // in the centred container for circular gauges.
                    List<TextBlock> tbs = _toolbarContainer.Children.OfType<UIElement>().OfType<TextBlock>().ToList();

                    foreach (TextBlock tb in tbs)
                        if (_toolbarContainer.Children.Contains(tb))
                            _toolbarContainer.Children.Remove(tb);                    
                }

                if (_saveIconImage != null)
                    _saveIconImage.Visibility = Visibility.Collapsed;

                // A new container is created on each call, and LoadWm fills it before it is added
                // to _gaugeArea.
                _wMContainer4CircularGauge = new Grid();
                _wMContainer4CircularGauge.HorizontalAlignment = HorizontalAlignment.Center;
                _wMContainer4CircularGauge.VerticalAlignment = VerticalAlignment.Center;                
                _wMContainer4CircularGauge.SetValue(Canvas.ZIndexProperty, 90000);

                LoadWm(type);

                _gaugeArea.Children.Add(_wMContainer4CircularGauge);
            }
        }

        #endregion Private Functions

        #region Internal Functions

        /// <summary>
        /// Get the calue indicates whether the components inside the application support effects defined in the System.Windows.Media.Effects namespace
        /// </summary>
        internal static bool IsMediaEffectsEnabled
        {
            get
            {
                // This is always false on this platform.
                return false;
            }
        }

        /// <summary>
        /// Gets value indicates whether the control application is running in design mode or not.
        /// </summary>
        internal bool IsInDesignMode
        {
            get
            {
                return DesignMode.DesignModeEnabled;
            }
        }

        #endregion Internal Functions

        #region ToolTip Event Handler

        /// <summary>
        /// Handles tool tip display properties and its position
        /// </summary>
        /// <param name="sender">Reference to the sender which calls the event.</param>
        /// <param name="e">A MouseEventArgs that contains the event data.</param>
        internal void UpdateToolTipPosition(object sender, PointerRoutedEventArgs e)
        {
            double xPos;
            double toolTipTop;

            // Both the control setting and the tooltip's own Enabled flag must be true. Otherwise
            // the tooltip is hidden.
            if (ToolTipEnabled == true && Convert.ToBoolean(_toolTip.Enabled) == true)
            {
                xPos = e.GetCurrentPoint(this).Position.X;
                double toolTipLeft = xPos;
                
                toolTipTop = e.GetCurrentPoint(this).Position.Y;

                // The tooltip text was just changed, so it is measured with unbounded space before
                // its size is read. This keeps the placement based on the current text, not the
                // previous one.
                _toolTip.Measure(new Size(double.MaxValue, double.MaxValue));
                _toolTip.UpdateLayout();

                Size elementSize = Graphics.CalculateVisualSize(_toolTip._borderElement);
                // The default spot is centred above the pointer. Example: with the pointer at
                // (100, 50) and a 60 x 20 tooltip, Top is 50 - (20 + 5) = 25 and Left is 100 - 30
                // = 70.
                toolTipTop = toolTipTop - (elementSize.Height + TOOLTIP_HEIGHT_OFFSET);
                toolTipLeft = toolTipLeft - (elementSize.Width / 2);

                // ToolTip is concretely wider than plotting area
                if (toolTipLeft <= 0)
                {
                    // If the tooltip would cross the left edge, it moves to the right of and below
                    // the pointer. It is then pulled up if it would overflow the bottom.
                    toolTipLeft = e.GetCurrentPoint(this).Position.X + TOOLTIP_XPOSITION_OFFSET;
                    toolTipTop = e.GetCurrentPoint(this).Position.Y + TOOLTIP_YPOSITION_OFFSET;

                    if ((toolTipTop + elementSize.Height) >= this.ActualHeight)
                        toolTipTop = this.ActualHeight - elementSize.Height;
                }

                // If the tooltip would reach the right edge, it goes to the left of and above the
                // pointer.
                if (toolTipLeft + elementSize.Width >= this.ActualWidth)
                {
                    toolTipLeft = e.GetCurrentPoint(this).Position.X - elementSize.Width;
                    toolTipTop = e.GetCurrentPoint(this).Position.Y - elementSize.Height;
                }

                // If it would go above the control, it drops below the pointer by the y offset.
                if (toolTipTop < 0)
                {
                    toolTipTop = e.GetCurrentPoint(this).Position.Y + TOOLTIP_YPOSITION_OFFSET;
                }

                if (toolTipLeft + elementSize.Width > this.ActualWidth)
                {                    
                    // If it still overflows on the right, it shifts by the overflow amount. A
                    // later check clamps any negative result to 0.
                    toolTipLeft = toolTipLeft + elementSize.Width - this.ActualWidth;
                }

                // A tooltip already at its MaxWidth is pinned to the left edge, since no other x
                // keeps it whole.
                if (elementSize.Width == this._toolTip.MaxWidth)
                    toolTipLeft = 0;

                // A negative x is clamped to 0.
                if (toolTipLeft < 0)
                {
                    toolTipLeft = 0;
                }

                // ToolTip is concretely taller than plotting area 
                if (!double.IsNaN(ActualHeight) && (toolTipTop + elementSize.Height) > ActualHeight)
                {
                    toolTipTop = 0;
                    toolTipLeft = xPos + TOOLTIP_XPOSITION_OFFSET;

                    if (toolTipLeft <= 0)
                    {
                        toolTipLeft = e.GetCurrentPoint(this).Position.X + TOOLTIP_XPOSITION_OFFSET;
                    }

                    if (toolTipLeft + elementSize.Width >= this.ActualWidth)
                    {
                        toolTipLeft = e.GetCurrentPoint(this).Position.X - elementSize.Width;
                    }

                    if (toolTipLeft + elementSize.Width > this.ActualWidth)
                    {
                        toolTipLeft = toolTipLeft + elementSize.Width - this.ActualWidth;
                    }

                    if (elementSize.Width == this._toolTip.MaxWidth)
                        toolTipLeft = 0;

                    // A negative x is clamped to 0.
                    if (toolTipLeft < 0)
                    {
                        toolTipLeft = 0;
                    }
                }

                _toolTip.SetValue(Canvas.LeftProperty, toolTipLeft);
                _toolTip.SetValue(Canvas.TopProperty, toolTipTop);
            }
            else
                _toolTip.Hide();
        }

        #endregion ToolTip Event Handlers 

        public static string GetAbsolutePath(string path)
        {
            // The path is returned unchanged.
            return path;
        }

        #region constructor

        public VisifireControl()
        {
        }

        #endregion

        #region Fields
        #region private
        private Windows.Graphics.Printing.PrintManager printManager;
        private Windows.UI.Xaml.Printing.PrintDocument printDocument;
        private List<UIElement> printPages;
        #endregion

        #region internal
        internal const string GaugeInnerName = "GaugeInner";
        internal const string ContentControlBackgroundName = "ContentControlBackground";
        internal const string GaugeAreaName = "GaugeArea";
        internal const string ToolTipCanvasName = "ToolTipCanvas";

        /// <summary>
        /// Chart Control template part - Inside container
        /// </summary>
        internal Grid _gaugeInner;

        /// <summary>
        /// Chart Control template part - Content container
        /// </summary>
        internal ContentControl _contentControlBackground;

        internal Grid _gaugeArea;        

        internal Canvas _toolTipCanvas;
       
        private StackPanel _toolbarContainer;

        internal Grid _wMContainer4CircularGauge;

        /// <summary>
        /// Iamage control for save image
        /// </summary>
        private Image _saveIconImage;

        /// <summary>
        /// Image control for print icon
        /// </summary>
        private Image _printIconImage;

        /// <summary>
        /// Tool tip for _gaugeArea
        /// </summary>
        internal ToolTip _toolTip;

        /// <summary>
        /// Back ground brush to be applied on frame
        /// </summary>
        private Brush _internalFrameBackground;

        internal TextBlock _wMElement;

        internal static bool IsXBAPApp
        {
            get
            {
                // This is always false on this platform.
                return false;
            }
        }

        /// <summary>
        /// Tool Tip height offset 
        /// </summary>
        private const double TOOLTIP_HEIGHT_OFFSET = 5;

        /// <summary>
        /// Tool Tip x-position offset
        /// </summary>
        private const double TOOLTIP_XPOSITION_OFFSET = 10;

        /// <summary>
        /// Tool Tip y-position offset
        /// </summary>
        private const double TOOLTIP_YPOSITION_OFFSET = 20;
        #endregion

        #endregion

        #region Dependency Properites

        /// <summary>
        /// Tooltips are on by default.
        /// </summary>
        public static readonly DependencyProperty ToolTipEnabledProperty =
            DependencyProperty.Register("ToolTipEnabled",
                                        typeof(bool),
                                        typeof(VisifireControl),
                                        new PropertyMetadata(true /* Default value is true */,
                                                             null /* No Callback */));

        /// <summary>
        /// The toolbar is off by default. Changes run OnToolBarEnabledPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty ToolBarEnabledProperty =
            DependencyProperty.Register("ToolBarEnabled",
                                        typeof(bool),
                                        typeof(VisifireControl),
                                        new PropertyMetadata(false /* Default value is false */,
                                                             new PropertyChangedCallback(OnToolBarEnabledPropertyChanged)));

        static byte[] wmRegVal = new byte[] { 
            0x56, 0x69, 0x73, 0x69, 0x66, 0x69, 0x72, 0x65, 0x20, 0x54, 0x72, 0x69, 
            0x61, 0x6c, 0x20, 0x45, 0x64, 0x69, 0x74, 0x69, 0x6f, 0x6e };
        
        static byte[] wmLinkVal = new byte[] { 0x68,0x74,0x74,0x70,0x3a,0x2f,0x2f,0x77,0x77,0x77,0x2e,0x56,0x69,0x73,0x69,0x66,0x69,0x72,0x65,0x2e,0x63,0x6f,0x6d,0x2f,0x6c,0x69,0x63,0x65,0x6e,0x73,0x65,0x2e,0x70,0x68,0x70 };

        #endregion
    }
}
