/*
 * Draws a button as an outer border that carries Background, BorderBrush, BorderThickness and
 * CornerRadius. Inside it, a grid stacks a Border named "image" under the centred content. The
 * template is built once in code and given to every instance in its constructor. The mouse
 * overrides call ShowImage, which writes the chosen brush straight into the "image" border, so the
 * image shows the brush of the last mouse event. Before any mouse event it shows
 * MouseOutBackground through a template binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace zalveza.mycontrol
{
    /// <summary>
    /// Image button. Background fills the whole button (rounded by CornerRadius); the image
    /// brushes are drawn centred in ImageWidth x ImageHeight (the whole button when not set) and
    /// follow the mouse: MouseOutBackground, MouseMoveBackground while over, MouseDownBackground
    /// while pressed, MouseUpBackground once released over the button. Content is shown centred.
    /// </summary>
    public class MyButton : Button
    {
        /// <summary>
        /// NaN means no size is set. The image border then sizes itself and, as a grid child with
        /// default stretch, fills the area inside the outer border.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register(
            "ImageWidth", typeof(double), typeof(MyButton), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register(
            "ImageHeight", typeof(double), typeof(MyButton), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            "CornerRadius", typeof(CornerRadius), typeof(MyButton), new PropertyMetadata(new CornerRadius()));
        public static readonly DependencyProperty MouseDownBackgroundProperty = DependencyProperty.Register(
            "MouseDownBackground", typeof(Brush), typeof(MyButton));
        public static readonly DependencyProperty MouseUpBackgroundProperty = DependencyProperty.Register(
            "MouseUpBackground", typeof(Brush), typeof(MyButton));
        public static readonly DependencyProperty MouseMoveBackgroundProperty = DependencyProperty.Register(
            "MouseMoveBackground", typeof(Brush), typeof(MyButton));
        public static readonly DependencyProperty MouseOutBackgroundProperty = DependencyProperty.Register(
            "MouseOutBackground", typeof(Brush), typeof(MyButton));

        /// <summary>
        /// One template is shared by all MyButton instances; CreateTemplate seals it, which lets
        /// that single instance be applied to many controls.
        /// </summary>
        private static readonly ControlTemplate DefaultTemplate = CreateTemplate();

        static MyButton()
        {
            // No theme style: the Button look is replaced by DefaultTemplate, and an empty button
            // still takes clicks over its whole area.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyButton), new FrameworkPropertyMetadata(typeof(MyButton)));
            BackgroundProperty.OverrideMetadata(typeof(MyButton), new FrameworkPropertyMetadata(Brushes.Transparent));
        }

        public MyButton()
        {
            // Set as a local value, so it outranks a Template coming from a style; a Template set
            // on the element itself, as in XAML, replaces it.
            Template = DefaultTemplate;
        }

        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public Brush MouseDownBackground
        {
            get { return (Brush)GetValue(MouseDownBackgroundProperty); }
            set { SetValue(MouseDownBackgroundProperty, value); }
        }

        public Brush MouseUpBackground
        {
            get { return (Brush)GetValue(MouseUpBackgroundProperty); }
            set { SetValue(MouseUpBackgroundProperty, value); }
        }

        public Brush MouseMoveBackground
        {
            get { return (Brush)GetValue(MouseMoveBackgroundProperty); }
            set { SetValue(MouseMoveBackgroundProperty, value); }
        }

        public Brush MouseOutBackground
        {
            get { return (Brush)GetValue(MouseOutBackgroundProperty); }
            set { SetValue(MouseOutBackgroundProperty, value); }
        }

        /// <summary>Shown while the mouse is over, where no MouseMoveBackground is set.</summary>
        public ImageBrush MyEnterBrush { get; set; }

        /// <summary>Shown once the mouse has left, where no MouseOutBackground is set.</summary>
        public ImageBrush MyMoverBrush { get; set; }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // The dependency property wins, and MyEnterBrush is used only when MouseMoveBackground
            // is null. With both null the image border gets a null background and shows nothing
            // while the mouse is over.
            ShowImage(MouseMoveBackground ?? MyEnterBrush);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Same fallback as OnMouseEnter, with MouseOutBackground tried before MyMoverBrush.
            ShowImage(MouseOutBackground ?? MyMoverBrush);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // No fallback here: a null MouseDownBackground clears the image while the button is
            // pressed.
            ShowImage(MouseDownBackground);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // The up brush stays until the next enter or leave; base runs first, so Button's own
            // release handling comes before the image change.
            ShowImage(MouseUpBackground);
        }

        private void ShowImage(Brush brush)
        {
            // This is null before the template has been applied, or under a template with no
            // element named "image", and then the call does nothing. Writing the border's
            // Background locally takes precedence over its template binding, so later changes to
            // MouseOutBackground show only through OnMouseLeave.
            Border image = GetTemplateChild("image") as Border;
            if (image != null)
            {
                image.Background = brush;
            }
        }

        private static ControlTemplate CreateTemplate()
        {
            FrameworkElementFactory image = new FrameworkElementFactory(typeof(Border), "image");
            image.SetValue(WidthProperty, new TemplateBindingExtension(ImageWidthProperty));
            image.SetValue(HeightProperty, new TemplateBindingExtension(ImageHeightProperty));
            image.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(MouseOutBackgroundProperty));
            FrameworkElementFactory content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            content.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            FrameworkElementFactory grid = new FrameworkElementFactory(typeof(Grid));
            grid.AppendChild(image);
            // Both children share the grid's single cell; content is appended second and so is
            // drawn over the image.
            grid.AppendChild(content);
            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border));
            // Background here is painted under the image and content and rounded by CornerRadius;
            // the image border inside is drawn over it.
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));
            border.SetValue(Border.CornerRadiusProperty, new TemplateBindingExtension(CornerRadiusProperty));
            border.AppendChild(grid);
            ControlTemplate template = new ControlTemplate(typeof(MyButton));
            template.VisualTree = border;
            template.Seal();
            return template;
        }
    }
}
