/*
 * Draws a line of filled dots across the control in the direction given by FlowOrientation and
 * animates which of them stands out, so the line appears to run forward or backward. A change of
 * size, visibility or FlowValue rebuilds the dots: SetUpFlowDistance picks the length to cover,
 * CalculElipseRadius sizes each dot from the magnitude of FlowValue, and CalculStep spaces them
 * and picks the edge to start from. Each dot binds its opacity to CurrentActive through
 * FlowOpacityConverter with its own index, and FlowAnimation moves CurrentActive one step every
 * 200 ms by the sign of FlowValue.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
using WeldeBex.Utils;
using System;

namespace WeldeBex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Flow : AbsoluteLayout
    {
        /// <summary>
        /// Read once when the type is first used, so Application.Current and this resource must
        /// exist by then.
        /// </summary>
        public static readonly Brush COLOR = (Application.Current.Resources["ValvalixBlueBrush"] as Brush);

        public static BindableProperty FlowValueProperty = BindableProperty.Create("FlowValue", typeof(float), typeof(float), null, BindingMode.OneWay);
        public float FlowValue { get => (float)GetValue(FlowValueProperty); set => SetValue(FlowValueProperty, value); }

        public static BindableProperty FlowOrientationProperty = BindableProperty.Create("FlowOrientation", typeof(FlowOrientation), typeof(FlowOrientation), null, BindingMode.OneWay);
        public FlowOrientation FlowOrientation { get => (FlowOrientation)GetValue(FlowOrientationProperty); set => SetValue(FlowOrientationProperty, value); }

        private double size;
        /// <summary>
        /// Length the dots must cover: the width, the height or the diagonal, depending on
        /// FlowOrientation.
        /// </summary>
        public double Size { get => size; protected set { size = value; OnPropertyChanged("Size"); } }

        private double currentActive = double.NaN;
        /// <summary>
        /// Position each dot's converter compares its index against; NaN while there is no flow
        /// value.
        /// </summary>
        public double CurrentActive  { get => currentActive; protected set { currentActive = value; OnPropertyChanged("CurrentActive"); } }

        private double elipseRadius;
        public double ElipseRadius { get => elipseRadius; protected set { elipseRadius = value; OnPropertyChanged("ElipseRadius"); } }

        /// <summary>
        /// count is a double, Size divided by one dot's diameter; the build loop adds only whole
        /// dots.
        /// </summary>
        private double stepX, stepY, startX, startY, count;

        /// <summary>
        /// Either 1, -1 or 0: how far CurrentActive moves on each animation tick.
        /// </summary>
        private int direction;

        /// <summary>
        /// wasShown becomes true the first time the control is found under the Application; after
        /// that, leaving the tree stops the loop.
        /// </summary>
        private bool isAnimating, wasShown;

        public Flow()
        {
            InitializeComponent();
            // Starts the loop at once; it idles while CurrentActive is NaN and direction is 0.
            FlowAnimation();
        }


        /// <summary>
        /// Size, CurrentActive and ElipseRadius also raise changes through here but match none of
        /// the names below, so setting them inside InitializeContent does not trigger another
        /// rebuild.
        /// </summary>
        protected override void OnPropertyChanged(string name = null)
        {
            base.OnPropertyChanged(name);
            if (name == "Width" || name == "Height" || name == "IsVisible")
                this.InitializeContent();
            if (name == "FlowValue")
            {
                // Rebuilds first because both the dot radius and the dot count depend on
                // FlowValue.
                this.InitializeContent();
                if (Single.IsNaN(FlowValue))
                {
                    this.direction = 0;
                    this.CurrentActive = Double.NaN;
                    return;
                }

                if (FlowValue == 0)
                {
                    this.direction = 0;
                    // A fixed value outside the -1 to Count+1 range the animation cycles through,
                    // held still because direction is 0.
                    this.CurrentActive = -5;
                    return;
                }
                direction = (FlowValue > 0) ? 1 : -1;
                // Any change, even of magnitude only, restarts the run from 0.
                this.CurrentActive = 0;
            }
        }

        public void InitializeContent()
        {
            this.SetUpFlowDistance();
            this.CalculElipseRadius();
            this.CalculStep();
            this.Children.Clear();
            // With count 10.5 this adds ten dots; i starts at 1 and is passed as the converter
            // parameter.
            for (int i = 1; i <= this.count; i++)
            {
                Ellipse elipse = new Ellipse()
                {
                    HeightRequest = ElipseRadius,
                    WidthRequest = ElipseRadius,
                    Fill = COLOR,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };

                elipse.BindingContext = this;
                elipse.SetBinding(Ellipse.OpacityProperty, new Binding("CurrentActive", BindingMode.Default, new FlowOpacityConverter(), i));

                // Dots sit at half-step offsets: facing Right with a step of 24, at x 12, 36, 60
                // and so on.
                this.Children.Add(elipse, new Point(startX + stepX * (i - 0.5), startY + stepY * (i - 0.5)));
            }
        }

        private void SetUpFlowDistance()
        {
            if (this.FlowOrientation == FlowOrientation.Left || this.FlowOrientation == FlowOrientation.Right)
                this.Size = this.Width;
            else if (this.FlowOrientation == FlowOrientation.Top || this.FlowOrientation == FlowOrientation.Bottom)
                this.Size = this.Height;
            else
                this.Size = Math.Sqrt(this.Width * this.Width + this.Height * this.Height);
        }

        private void CalculElipseRadius()
        {
            // On a phone with Size 240, radiusMax is 20; FlowValue 3 gives 12, kept as is, and
            // FlowValue 0.5 gives 2, raised to 5.
            double radiusMax = this.Size / 12d;
            double radiusMin = Device.Idiom == TargetIdiom.Tablet ? 10 : 5;
            double multiplier = Device.Idiom == TargetIdiom.Tablet ? 10 : 4;
            if (Double.IsNaN(FlowValue))
            {
                this.ElipseRadius = radiusMin;
                return;
            }
            double radius = Math.Abs(FlowValue) * multiplier;
            // When Size/12 is below radiusMin, Math.Min lets radiusMax win, so dots can be smaller
            // than the minimum.
            this.ElipseRadius = Math.Min(Math.Max(radiusMin, radius), radiusMax);
        }

        public void CalculStep()
        {
            // ElipseRadius is used as the dot's diameter here: Size 240 with ElipseRadius 12 gives
            // count 10.
            this.count = this.Size / (2 * this.ElipseRadius);
            switch (this.FlowOrientation)
            {
                case FlowOrientation.Left:
                    // Leftward and upward flows start at the far edge less the radius and move
                    // back with negative steps.
                    this.stepX = -(this.Width / count);
                    this.stepY = 0;
                    this.startX = this.Width - this.elipseRadius;
                    this.startY = 0;
                    break;
                case FlowOrientation.Right:
                    this.stepX = this.Width / count;
                    this.stepY = 0;
                    this.startX = 0;
                    this.startY = 0;
                    break;
                case FlowOrientation.Top:
                    this.stepX = 0;
                    this.stepY = -(this.Height / this.count);
                    this.startX = 0;
                    this.startY = this.Height - this.elipseRadius;
                    break;
                case FlowOrientation.Bottom:
                // Bottom also takes any orientation value not listed here.
                default:
                    this.stepX = 0;
                    this.stepY = this.Height / count;
                    this.startX = 0;
                    this.startY = 0;
                    break;
                // Diagonal cases spread the same count over both axes, one step of Width/count and
                // Height/count per dot.
                case FlowOrientation.TopLeft:
                    this.stepX = -(this.Width / count);
                    this.stepY = -(this.Height / count);
                    this.startX = this.Width - this.elipseRadius;
                    this.startY = this.Height - this.elipseRadius;
                    break;
                case FlowOrientation.TopRight:
                    this.stepX = this.Width / count;
                    this.stepY = -(this.Height / count);
                    this.startX = 0;
                    this.startY = this.Height - this.elipseRadius;
                    break;
                case FlowOrientation.BottomLeft:
                    this.stepX = -(this.Width / count);
                    this.stepY = this.Height / count;
                    this.startX = this.Width - this.elipseRadius;
                    this.startY = 0;
                    break;
                case FlowOrientation.BottomRight:
                    this.stepX = this.Width / count;
                    this.stepY = this.Height / count;
                    this.startX = 0;
                    this.startY = 0;
                    break;
            }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Restarts the loop that FlowAnimation ended when the control left the application
            // tree.
            if (Parent != null && !isAnimating)
                FlowAnimation();
        }

        public async void FlowAnimation()
        {
            isAnimating = true;
            if (!Double.IsNaN(this.CurrentActive) && direction != 0)
            {
                this.CurrentActive += direction;
                // With 10 dots and direction 1, CurrentActive runs 0 to 11 and then wraps to -1;
                // going down, it wraps from below -1 to 11.
                if (this.CurrentActive > this.Children.Count + 1)
                    this.CurrentActive = -1;
                else if (this.CurrentActive < -1)
                    this.CurrentActive = this.Children.Count + 1;
            }
            // One step every 200 ms. Once shown, the loop ends when the control or its page leaves
            // the application, and starts again when the control is put back on a parent.
            await Task.Delay(200);
            Element root = this;
            // Walks up the parents so the check below sees the topmost element.
            while (root.Parent != null)
                root = root.Parent;
            wasShown |= root is Application;
            // Keeps going while attached, or while not yet shown, so a control built before it is
            // placed keeps its loop.
            isAnimating = root is Application || !wasShown;
            if (isAnimating)
                this.FlowAnimation();
        }

    }
}
