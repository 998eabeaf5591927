using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Graphics.Imaging;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.Streams;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Visifire.Gauges.Commons;
using Visifire.Gauges.Commons.Utils;

namespace Visifire.Gauges
{
    /// <summary>
    /// The gauge control: holds the scales, ranges and indicators an app gives it and shows those that
    /// belong to its Type in one area, scales below ranges below indicators.
    /// </summary>
    public class Gauge : VisifireControl
    {
        #region Public Methods

        public Gauge()
        {
            DefaultStyleKey = typeof(Gauge);

            CircularScales = new ObservableCollection<CircularScale>();
            LinearScales = new ObservableCollection<LinearScale>();
            Indicators = new ObservableCollection<Indicator>();
            Ranges = new ObservableCollection<Range>();
            GaugeChildren = new ObservableCollection<UIElement>();

            CircularScales.CollectionChanged += Scales_CollectionChanged;
            LinearScales.CollectionChanged += Scales_CollectionChanged;
            Indicators.CollectionChanged += Indicators_CollectionChanged;
            Ranges.CollectionChanged += Ranges_CollectionChanged;

            _gaugeChildrenAdapter = new ObservableCollectionListAdapter<UIElement>();
            _gaugeChildrenAdapter.Collection = GaugeChildren;

            Loaded += Gauge_Loaded;
            SizeChanged += Gauge_SizeChanged;
        }

        /// <summary>
        /// Fetches the template parts, creates the tooltip, shows the children in GaugeArea and
        /// loads the toolbar and the watermark.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _gaugeInner = GetTemplateChild(GaugeInnerName) as Grid;
            _contentControlBackground = GetTemplateChild(ContentControlBackgroundName) as ContentControl;
            _gaugeArea = GetTemplateChild(GaugeAreaName) as Grid;
            _toolTipCanvas = GetTemplateChild(ToolTipCanvasName) as Canvas;

            // The tooltip must exist before any element lays out or shows it.
            _toolTip = new ToolTip();
            _toolTip.Gauge = this;
            _toolTipCanvas.Children.Add(_toolTip);

            _gaugeChildrenAdapter.TargetList = _gaugeArea.Children;

            UpdateGauge();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Circular or linear gauge; only the scales of this type are shown.
        /// </summary>
        public GaugeTypes Type
        {
            get
            {
                return (GaugeTypes)GetValue(TypeProperty);
            }
            set
            {
                SetValue(TypeProperty, value);
            }
        }

        /// <summary>
        /// The look of the gauge (full, half or quarter dial, thermometer).
        /// </summary>
        public DefaultTemplates DefaultTemplate
        {
            get
            {
                return (DefaultTemplates)GetValue(DefaultTemplateProperty);
            }
            set
            {
                SetValue(DefaultTemplateProperty, value);
            }
        }

        /// <summary>
        /// Whether indicators animate to a new value.
        /// </summary>
        public bool AnimationEnabled
        {
            get
            {
                return (bool)GetValue(AnimationEnabledProperty);
            }
            set
            {
                SetValue(AnimationEnabledProperty, value);
            }
        }

        /// <summary>
        /// Background of the frame, which covers the whole control.
        /// </summary>
        public Brush FrameBackground
        {
            get
            {
                return (Brush)GetValue(FrameBackgroundProperty);
            }
            set
            {
                SetValue(FrameBackgroundProperty, value);
            }
        }

        public ObservableCollection<CircularScale> CircularScales { get; private set; }

        public ObservableCollection<LinearScale> LinearScales { get; private set; }

        public ObservableCollection<Indicator> Indicators { get; private set; }

        public ObservableCollection<Range> Ranges { get; private set; }

        #endregion

        #region Internal Properties

        /// <summary>
        /// The elements shown in GaugeArea: the scales of the current Type, the ranges and the
        /// indicators (with a design-time default indicator).
        /// </summary>
        internal ObservableCollection<UIElement> GaugeChildren { get; private set; }

        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty TypeProperty =
            DependencyProperty.Register("Type", typeof(GaugeTypes), typeof(Gauge), new PropertyMetadata(GaugeTypes.Circular, OnTypeOrDefaultTemplatePropertyChanged));

        public static readonly DependencyProperty DefaultTemplateProperty =
            DependencyProperty.Register("DefaultTemplate", typeof(DefaultTemplates), typeof(Gauge), new PropertyMetadata(DefaultTemplates.Default, OnTypeOrDefaultTemplatePropertyChanged));

        public static readonly DependencyProperty AnimationEnabledProperty =
            DependencyProperty.Register("AnimationEnabled", typeof(bool), typeof(Gauge), new PropertyMetadata(true));

        public static readonly DependencyProperty FrameBackgroundProperty =
            DependencyProperty.Register("FrameBackground", typeof(Brush), typeof(Gauge), new PropertyMetadata(null));

        #endregion

        #region Property Changed Methods

        private static void OnTypeOrDefaultTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Gauge).UpdateGauge();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The trial notice is shown once, when the gauge first loads, in every start.
        /// </summary>
        private void Gauge_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= Gauge_Loaded;

            LicenseInfo.ShowLicenseInfo();
        }

        private void Gauge_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_wMElement != null)
                RelocateWm(Type, e.NewSize);
        }

        /// <summary>
        /// A scale the app adds replaces the default scale of that collection.
        /// </summary>
        private void Scales_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (Scale scale in e.OldItems)
                    DetachScale(scale);

            if (e.Action == NotifyCollectionChangedAction.Reset)
                foreach (Scale scale in GaugeChildren.OfType<Scale>().Where(s => !CircularScales.Contains(s) && !LinearScales.Contains(s)).ToList())
                    DetachScale(scale);

            if (e.NewItems != null)
            {
                if (e.NewItems.OfType<Scale>().Any(s => !s._isDefault))
                {
                    System.Collections.IList scales = sender as System.Collections.IList;
                    foreach (Scale defaultScale in scales.OfType<Scale>().Where(s => s._isDefault).ToList())
                        scales.Remove(defaultScale);
                }

                foreach (Scale scale in e.NewItems)
                    AttachScale(scale);
            }
        }

        private void Indicators_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (Indicator indicator in e.OldItems)
                    DetachIndicator(indicator);

            if (e.Action == NotifyCollectionChangedAction.Reset)
                foreach (Indicator indicator in GaugeChildren.OfType<Indicator>().Where(i => !i._isDefault && !Indicators.Contains(i)).ToList())
                    DetachIndicator(indicator);

            if (e.NewItems != null)
                foreach (Indicator indicator in e.NewItems)
                    AttachIndicator(indicator);

            if (_gaugeArea != null)
                UpdateDefaultIndicator();
        }

        private void Ranges_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (Range range in e.OldItems)
                    DetachRange(range);

            if (e.Action == NotifyCollectionChangedAction.Reset)
                foreach (Range range in GaugeChildren.OfType<Range>().Where(r => !Ranges.Contains(r)).ToList())
                    DetachRange(range);

            if (e.NewItems != null)
                foreach (Range range in e.NewItems)
                    AttachRange(range);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Brings every element in line with Type and DefaultTemplate, once the template is applied:
        /// a default scale when the app gives none of this Type, only scales of this Type shown,
        /// indicators and ranges bound again, then the toolbar and the watermark.
        /// </summary>
        private void UpdateGauge()
        {
            if (_gaugeArea == null)
                return;

            if (Type == GaugeTypes.Circular && CircularScales.Count == 0)
                CircularScales.Add(new CircularScale() { _isDefault = true });
            else if (Type == GaugeTypes.Linear && LinearScales.Count == 0)
                LinearScales.Add(new LinearScale() { _isDefault = true });

            UpdateDefaultIndicator();

            foreach (Scale scale in CircularScales.Cast<Scale>().Concat(LinearScales))
                ShowScaleIfOfType(scale);

            // Indicators and ranges are bound again by the scales of the current type.
            foreach (Indicator indicator in GaugeChildren.OfType<Indicator>())
                indicator.Scale = null;
            foreach (Range range in Ranges)
                range.Scale = null;

            foreach (Scale scale in GaugeChildren.OfType<Scale>().ToList())
                scale.UpdateElementsWithRespectToScale(true);
            foreach (Indicator indicator in GaugeChildren.OfType<Indicator>().ToList())
                indicator.UpdateIndicatorLayout();
            foreach (Range range in Ranges.ToList())
                range.UpdateRangeLayout();

            LoadToolBarAndWatermark();
        }

        /// <summary>
        /// Loads the toolbar and the watermark for the current Type after removing the ones loaded
        /// before, so that icons and watermarks do not pile up.
        /// </summary>
        private void LoadToolBarAndWatermark()
        {
            if (_wMContainer4CircularGauge != null)
                _gaugeArea.Children.Remove(_wMContainer4CircularGauge);

            foreach (StackPanel toolbar in _gaugeInner.Children.OfType<StackPanel>())
                toolbar.Children.Clear();

            LoadToolBar(Type);
            LoadWatermark4CircularGauge(Type);

            if (ActualWidth > 0 || ActualHeight > 0)
                RelocateWm(Type, new Windows.Foundation.Size(ActualWidth, ActualHeight));
        }

        /// <summary>
        /// In a designer, a gauge with no indicators previews one: a needle on a circular gauge, a
        /// bar on a linear one. It is in GaugeChildren only.
        /// </summary>
        private void UpdateDefaultIndicator()
        {
            if (_defaultIndicator != null)
            {
                DetachIndicator(_defaultIndicator);
                _defaultIndicator = null;
            }

            if (IsInDesignMode && Indicators.Count == 0)
            {
                _defaultIndicator = (Type == GaugeTypes.Circular) ? (Indicator)new NeedleIndicator() : new BarIndicator();
                _defaultIndicator._isDefault = true;
                AttachIndicator(_defaultIndicator);
            }
        }

        private bool IsOfType(Scale scale)
        {
            return (Type == GaugeTypes.Circular) ? scale is CircularScale : scale is LinearScale;
        }

        /// <summary>
        /// Scales of the other type take no part: they are kept out of GaugeChildren.
        /// </summary>
        private void ShowScaleIfOfType(Scale scale)
        {
            if (IsOfType(scale))
                AddToGaugeChildren(scale);
            else
                GaugeChildren.Remove(scale);
        }

        private void AttachScale(Scale scale)
        {
            scale.Gauge = this;
            ShowScaleIfOfType(scale);

            // The scale may have applied its template before it had a gauge.
            scale.UpdateElementsWithRespectToScale(true);
        }

        private void DetachScale(Scale scale)
        {
            if (scale.Gauge == this)
            {
                scale.RemoveReferringIndicatorsAndRanges();

                foreach (Indicator indicator in GaugeChildren.OfType<Indicator>().Where(i => i.Scale == scale))
                    indicator.Scale = null;
                foreach (Range range in Ranges.Where(r => r.Scale == scale))
                    range.Scale = null;
            }

            GaugeChildren.Remove(scale);
            scale.Gauge = null;
        }

        private void AttachIndicator(Indicator indicator)
        {
            indicator.Gauge = this;
            AddToGaugeChildren(indicator);
            indicator.UpdateIndicatorLayout();
        }

        private void DetachIndicator(Indicator indicator)
        {
            indicator.StopCurrentAnimation();
            GaugeChildren.Remove(indicator);
            indicator.Gauge = null;
            indicator.Scale = null;
        }

        private void AttachRange(Range range)
        {
            range.Gauge = this;
            AddToGaugeChildren(range);
            range.UpdateRangeLayout();
        }

        private void DetachRange(Range range)
        {
            GaugeChildren.Remove(range);
            range.Gauge = null;
            range.Scale = null;
        }

        /// <summary>
        /// Inserts the element after the elements of its own and lower layers: scales, then ranges,
        /// then indicators.
        /// </summary>
        private void AddToGaugeChildren(UIElement element)
        {
            if (GaugeChildren.Contains(element))
                return;

            int index = 0;
            while (index < GaugeChildren.Count && GetLayer(GaugeChildren[index]) <= GetLayer(element))
                index++;

            GaugeChildren.Insert(index, element);
        }

        private static int GetLayer(UIElement element)
        {
            if (element is Scale)
                return 0;
            else if (element is Range)
                return 1;
            else
                return 2;
        }

        /// <summary>
        /// Exports the gauge as a JPEG image: to path, or, with showDialog and no path, to the file the
        /// save picker returns. The base hides the toolbar icon and the tooltip first.
        /// </summary>
        protected override async void Save(string path, ExportType exportType, bool showDialog)
        {
            base.Save(path, exportType, showDialog);

            StorageFile file = null;

            if (!string.IsNullOrEmpty(path))
            {
                string fullPath = System.IO.Path.GetFullPath(path);
                StorageFolder folder = await StorageFolder.GetFolderFromPathAsync(System.IO.Path.GetDirectoryName(fullPath));
                file = await folder.CreateFileAsync(System.IO.Path.GetFileName(fullPath), CreationCollisionOption.ReplaceExisting);
            }
            else if (showDialog)
            {
                FileSavePicker picker = new FileSavePicker();
                picker.SuggestedFileName = "Gauge";
                picker.FileTypeChoices.Add("JPEG image", new List<string>() { ".jpg" });
                file = await picker.PickSaveFileAsync();
            }

            // No path, or the picker was cancelled.
            if (file == null)
                return;

            RenderTargetBitmap bitmap = new RenderTargetBitmap();
            await bitmap.RenderAsync(this);
            IBuffer pixels = await bitmap.GetPixelsAsync();

            using (IRandomAccessStream stream = await file.OpenAsync(FileAccessMode.ReadWrite))
            {
                BitmapEncoder encoder = await BitmapEncoder.CreateAsync(BitmapEncoder.JpegEncoderId, stream);
                encoder.SetPixelData(BitmapPixelFormat.Bgra8, BitmapAlphaMode.Ignore, (uint)bitmap.PixelWidth, (uint)bitmap.PixelHeight, 96, 96, pixels.ToArray());
                await encoder.FlushAsync();
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Mirrors GaugeChildren into the GaugeArea part.
        /// </summary>
        private ObservableCollectionListAdapter<UIElement> _gaugeChildrenAdapter;

        /// <summary>
        /// The design-time preview indicator, if any.
        /// </summary>
        private Indicator _defaultIndicator;

        #endregion
    }
}
