/*
 * Draws an animated brand mark by reading an SVG resource into a WPF drawing tree and attaching
 * animation clocks to groups picked out by id. RestartIntro loads the XML. LogoRenderer first
 * collects gradients and clip paths into dictionaries, then walks the element tree building nested
 * DrawingGroups that inherit fill and stroke settings, animating each group whose id matches a
 * known case. The element sizes itself to the artwork's 860 by 190 aspect and centres the scaled
 * drawing in OnRender. A separate timer raises IntroCompleted once per restart after
 * IntroDuration; it is independent of the animation clocks, some of which loop forever.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xml.Linq;
using Application = System.Windows.Application;
using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using Pen = System.Windows.Media.Pen;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace LastEpochMultiPilot;

/// <summary>
/// A decorative element that draws and animates the logo. It takes no input and no focus, and it
/// rebuilds its drawing each time it is loaded.
/// </summary>
public sealed class AnimatedBrandLogo : FrameworkElement
{
    /// <summary>
    /// Design size of the artwork in drawing units. Measure and render both keep this 860:190
    /// aspect ratio.
    /// </summary>
    private const double ArtWidth = 860;
    private const double ArtHeight = 190;
    /// <summary>
    /// Root of the built drawing tree. It is null before the first load and after Unloaded, and
    /// OnRender then draws nothing.
    /// </summary>
    private DrawingGroup? artwork;
    /// <summary>
    /// Owns the animation clocks for the current artwork, so it must be stopped before being
    /// replaced or dropped.
    /// </summary>
    private LogoRenderer? renderer;
    /// <summary>
    /// Signals the end of the intro. It is separate from the animation clocks and only raises an
    /// event.
    /// </summary>
    private readonly DispatcherTimer introTimer;

    /// <summary>
    /// 2.2 seconds is when the latest timed reveal ends: emberGlow begins at 1.2 s and runs 1.0 s.
    /// The spark, drift and track_5 loops keep running after it.
    /// </summary>
    public TimeSpan IntroDuration => TimeSpan.FromMilliseconds(2200);

    public event EventHandler? IntroCompleted;

    public AnimatedBrandLogo()
    {
        IsHitTestVisible = false;
        Focusable = false;
        // Background priority on the element's own dispatcher, so Tick runs on the UI thread that
        // owns the drawing objects.
        introTimer = new DispatcherTimer(DispatcherPriority.Background, Dispatcher) { Interval = IntroDuration };
        introTimer.Tick += (_, _) =>
        {
            // Stopping inside Tick makes the event fire once per start rather than every interval.
            introTimer.Stop();
            IntroCompleted?.Invoke(this, EventArgs.Empty);
        };
        // Every Loaded event reparses the resource, so moving the element in and out of the tree
        // replays the intro from the beginning.
        Loaded += (_, _) => RestartIntro();
        Unloaded += (_, _) =>
        {
            // Stops the clocks and releases the tree so animations do not keep running while the
            // element is detached.
            introTimer.Stop();
            renderer?.StopAnimations();
            renderer = null;
            artwork = null;
        };
    }

    /// <summary>
    /// Reloads the SVG, rebuilds the drawing with fresh animation clocks, and restarts the intro
    /// timer. IntroCompleted therefore fires IntroDuration after the most recent call.
    /// </summary>
    public void RestartIntro()
    {
        introTimer.Stop();
        // Old clocks must be stopped before the renderer that tracks them is replaced; afterwards
        // nothing references them.
        renderer?.StopAnimations();
        // GetResourceStream returns null when the resource is missing, which is turned into an
        // exception here. The old renderer and artwork stay in place in that case, and the timer
        // stays stopped.
        var resource = Application.GetResourceStream(new Uri(FittedSvgLogo.AnimatedResourcePath, UriKind.Relative))
            ?? throw new InvalidOperationException("The brand mark could not be loaded.");
        // XDocument.Load reads the whole stream, and the artwork is built before disposal, so
        // nothing uses the stream after this block.
        using (resource.Stream)
        {
            renderer = new LogoRenderer(XDocument.Load(resource.Stream));
            artwork = renderer.BuildArtwork();
        }
        // The new artwork only appears after the next OnRender, which this schedules.
        InvalidateVisual();
        introTimer.Start();
    }

    /// <summary>
    /// Picks the largest size with the artwork's aspect ratio that fits. For example, an available
    /// size of 430 by infinity gives scale 0.5 and 430 by 95. When both sides are unbounded, the
    /// size falls back to the 860 by 190 design size.
    /// </summary>
    protected override Size MeasureOverride(Size availableSize)
    {
        // An infinite side does not constrain the scale. A negative side is clamped to 0, which
        // yields a zero size.
        var widthScale = double.IsFinite(availableSize.Width) ? Math.Max(0, availableSize.Width) / ArtWidth : double.PositiveInfinity;
        var heightScale = double.IsFinite(availableSize.Height) ? Math.Max(0, availableSize.Height) / ArtHeight : double.PositiveInfinity;
        var scale = Math.Min(widthScale, heightScale);
        if (!double.IsFinite(scale))
        {
            scale = 1;
        }

        return new Size(ArtWidth * scale, ArtHeight * scale);
    }

    protected override void OnRender(DrawingContext context)
    {
        base.OnRender(context);
        // The renderer has nothing to draw before loading, after unloading, or at zero size.
        if (artwork == null || ActualWidth <= 0 || ActualHeight <= 0)
        {
            return;
        }

        // Uniform fit with letterboxing. At 1000 by 190, scale is min(1.16, 1) = 1 and the
        // horizontal offset is (1000 - 860) / 2 = 70.
        var scale = Math.Min(ActualWidth / ArtWidth, ActualHeight / ArtHeight);
        // Pushes nest, so the art is scaled first and then translated by the centring offset in
        // element pixels.
        context.PushTransform(new TranslateTransform((ActualWidth - ArtWidth * scale) / 2, (ActualHeight - ArtHeight * scale) / 2));
        context.PushTransform(new ScaleTransform(scale, scale));
        context.DrawDrawing(artwork);
        // One Pop for each of the two pushed transforms.
        context.Pop();
        context.Pop();
    }

    /// <summary>
    /// Renders the bundled brand SVG directly by animating a retained WPF drawing tree.
    /// This is intentionally single-threaded because WPF drawing primitives are UI-thread affine.
    /// </summary>
    private sealed class LogoRenderer
    {
        /// <summary>
        /// Root element of the parsed SVG. The whole drawing tree is built from it.
        /// </summary>
        private readonly XElement root;
        /// <summary>
        /// Gradient brushes keyed by SVG id and resolved by url(#id) paint values. A repeated id
        /// keeps the last definition.
        /// </summary>
        private readonly Dictionary<string, Brush> brushes = new();
        /// <summary>
        /// Clip geometries keyed by SVG id and resolved by clip-path values. A repeated id keeps
        /// the last definition.
        /// </summary>
        private readonly Dictionary<string, Geometry> clips = new();
        /// <summary>
        /// Every clock created by either Animate overload, so StopAnimations can halt them all.
        /// </summary>
        private readonly List<AnimationClock> clocks = new();

        internal LogoRenderer(XDocument document)
        {
            root = document.Root ?? throw new InvalidOperationException("SVG has no root element.");
        }

        /// <summary>
        /// Stops the clocks but leaves the list intact. The renderer is discarded afterwards rather
        /// than reused.
        /// </summary>
        internal void StopAnimations()
        {
            foreach (var clock in clocks)
            {
                clock.Controller?.Stop();
            }
        }

        /// <summary>
        /// Runs in two passes. Gradients and clip paths anywhere in the document are registered
        /// first, so references resolve no matter where the definitions appear. The tree walk then
        /// builds drawings from the root.
        /// </summary>
        internal DrawingGroup BuildArtwork()
        {
            foreach (var gradient in root.Descendants().Where(static element => element.Name.LocalName == "radialGradient"))
            {
                // A radial gradient is rendered as a linear ramp in absolute drawing units,
                // running from the focal point (fx, fy) to the centre (cx, cy); any radius is not
                // read.
                var brush = new LinearGradientBrush { MappingMode = BrushMappingMode.Absolute };
                brush.StartPoint = new Point(Number(gradient, "fx", 0), Number(gradient, "fy", 0));
                brush.EndPoint = new Point(Number(gradient, "cx", 0), Number(gradient, "cy", 0));
                foreach (var stop in gradient.Elements())
                {
                    var color = ParseColor(Value(stop, "stop-color", "white"));
                    // stop-opacity scales the colour's own alpha. For example, alpha 255 with
                    // opacity 0.5 gives 128.
                    color.A = (byte)Math.Round(color.A * Number(stop, "stop-opacity", 1));
                    brush.GradientStops.Add(new GradientStop(color, Number(stop, "offset", 0)));
                }
                brush.Freeze();
                // A gradient without an id is stored under the empty key.
                brushes[Value(gradient, "id", "")] = brush;
            }

            foreach (var clip in root.Descendants().Where(static element => element.Name.LocalName == "clipPath"))
            {
                // Nonzero fill unites the overlapping child shapes into a single clip region.
                var geometry = new GeometryGroup { FillRule = FillRule.Nonzero };
                foreach (var shape in clip.Elements())
                {
                    var parsed = ParseShape(shape);
                    if (parsed != null)
                    {
                        geometry.Children.Add(parsed);
                    }
                }
                geometry.Freeze();
                clips[Value(clip, "id", "")] = geometry;
            }

            // The explicit arguments override the record defaults, so unstyled shapes fill white
            // with no stroke.
            return Build(root, new ShapeStyle("white", "none", 1, "butt", "miter"));
        }

        /// <summary>
        /// Returns null for definition elements, which were consumed in BuildArtwork, so their
        /// subtrees are never drawn. Each other element becomes one group holding its own shape, if
        /// any, followed by its children's groups in document order.
        /// </summary>
        private DrawingGroup? Build(XElement element, ShapeStyle inherited)
        {
            var name = element.Name.LocalName;
            if (name is "defs" or "clipPath" or "radialGradient")
            {
                return null;
            }

            // Only presentation attributes are read; a style attribute is not. A missing or
            // unparseable attribute keeps the inherited value; for example, stroke-width="2px"
            // fails the number parse and inherits.
            var style = inherited with
            {
                Fill = Value(element, "fill", inherited.Fill),
                Stroke = Value(element, "stroke", inherited.Stroke),
                Width = Number(element, "stroke-width", inherited.Width),
                Cap = Value(element, "stroke-linecap", inherited.Cap),
                Join = Value(element, "stroke-linejoin", inherited.Join)
            };

            var id = Value(element, "id", "");
            // spark starts invisible because its looping opacity animation only begins at 1.4
            // seconds.
            var drawing = new DrawingGroup
            {
                Opacity = id == "spark"
                    ? 0
                    : Number(element, "opacity", 1)
            };

            var clipPath = Value(element, "clip-path", "");
            // ReferenceId turns "url(#c1)" into "c1". The value must be longer than "url(#" (5 chars) to
            // name anything.
            if (clipPath.Length > 5 && clips.TryGetValue(ReferenceId(clipPath), out var clip))
            {
                drawing.ClipGeometry = clip;
            }

            // The SVG transform is set before Animate runs, so any animation transform is appended
            // after it.
            var transform = Value(element, "transform", "");
            if (transform.Length > 0)
            {
                drawing.Transform = ParseTransform(transform);
            }

            // pen is kept so Animate can attach a dash style to this element's stroke.
            Pen? pen = null;
            var shape = ParseShape(element);
            if (shape != null)
            {
                // A stroke of "none" or an unknown gradient id yields no brush and so no pen.
                if (BrushFor(style.Stroke) is { } strokeBrush)
                {
                    pen = new Pen(strokeBrush, style.Width)
                    {
                        StartLineCap = style.Cap == "square" ? PenLineCap.Square : style.Cap == "round" ? PenLineCap.Round : PenLineCap.Flat,
                        EndLineCap = style.Cap == "square" ? PenLineCap.Square : style.Cap == "round" ? PenLineCap.Round : PenLineCap.Flat,
                        DashCap = style.Cap == "round" ? PenLineCap.Round : PenLineCap.Flat,
                        LineJoin = style.Join == "round" ? PenLineJoin.Round : style.Join == "bevel" ? PenLineJoin.Bevel : PenLineJoin.Miter
                    };
                }
                // A null fill brush draws the outline only.
                drawing.Children.Add(new GeometryDrawing(BrushFor(style.Fill), pen, shape));
            }

            foreach (var child in element.Elements())
            {
                var childDrawing = Build(child, style);
                if (childDrawing != null)
                {
                    drawing.Children.Add(childDrawing);
                }
            }

            // Runs after the children are added, so drawing.Bounds covers the whole subtree when
            // Animate computes centres.
            Animate(drawing, id, element, pen, shape);
            return drawing;
        }

        /// <summary>
        /// Attaches the intro or loop animation chosen by the element's id. Ids without a case, and
        /// elements without an id, are left static. Times are in seconds from clock start.
        /// </summary>
        private void Animate(
            DrawingGroup drawing,
            string id,
            XElement source,
            Pen? pen,
            Geometry? shape)
        {
            if (id.Length == 0)
            {
                return;
            }

            // The centre of the group's bounds is the pivot for the runePlate scale.
            var bounds = drawing.Bounds;
            var centerX = bounds.X + bounds.Width / 2;
            var centerY = bounds.Y + bounds.Height / 2;

            switch (id)
            {
                case "runePlate":
                {
                    var transform = new ScaleTransform(0.6, 0.6, centerX, centerY);
                    AppendTransform(drawing, transform);
                    // The easing's y1 of 1.4 overshoots. At the curve midpoint y is 1.025, so the
                    // scale reaches 0.6 + 0.4 × 1.025 = 1.01 before settling at 1.
                    Animate(transform, ScaleTransform.ScaleXProperty, 0.6, 1.0, 0.6, 0.0, new CubicBezierEasing(0.2, 1.4, 0.4, 1));
                    Animate(transform, ScaleTransform.ScaleYProperty, 0.6, 1.0, 0.6, 0.0, new CubicBezierEasing(0.2, 1.4, 0.4, 1));
                    // Same curve but clamped, so the opacity cannot exceed 1 during the overshoot.
                    Reveal(drawing, 0.6, 0, new CubicBezierEasing(0.2, 1.4, 0.4, 1, clampOverflow: true));
                    break;
                }
                case "wordmark_1":
                {
                    var transform = new TranslateTransform(0, 14);
                    AppendTransform(drawing, transform);
                    // Slides up 14 units into place from 0.35 s to 0.95 s while fading in.
                    Animate(transform, TranslateTransform.YProperty, 14, 0, 0.6, 0.35, new CubicBezierEasing(0.2, 0.8, 0.2, 1));
                    Reveal(drawing, 0.6, 0.35, new CubicBezierEasing(0.2, 0.8, 0.2, 1));
                    break;
                }
                case "epochLine_1":
                case "epochLine_2":
                {
                    var duration = id == "epochLine_1" ? 0.7 : 0.6;
                    var begin = id == "epochLine_1" ? 0.9 : 1.5;
                    var transform = new TranslateTransform(0, 8);
                    AppendTransform(drawing, transform);
                    Animate(transform, TranslateTransform.YProperty, 8, 0, duration, begin, new CubicBezierEasing(0, 0, 0.58, 1));
                    Reveal(drawing, duration, begin, new CubicBezierEasing(0, 0, 0.58, 1));
                    break;
                }
                case "emberGlow":
                {
                    var transform = new TranslateTransform(-3, -3);
                    AppendTransform(drawing, transform);
                    Animate(transform, TranslateTransform.XProperty, -3, 0, 1.0, 1.2, new CubicBezierEasing(0.2, 0.8, 0.2, 1));
                    Animate(transform, TranslateTransform.YProperty, -3, 0, 1.0, 1.2, new CubicBezierEasing(0.2, 0.8, 0.2, 1));
                    Reveal(drawing, 1.0, 1.2, new CubicBezierEasing(0.2, 0.8, 0.2, 1));

                    // A second transform layered after the entry slide. It loops a gentle drift
                    // starting at 2.4 s, once the entry has ended at 2.2 s.
                    var drift = new TranslateTransform();
                    AppendTransform(drawing, drift);
                    Animate(drift, TranslateTransform.XProperty, 2.4, 6.0, [(0, 0), (3, 1.5), (6, 0)], easeInOut: true);
                    Animate(drift, TranslateTransform.YProperty, 2.4, 6.0, [(0, 0), (3, 1), (6, 0)], easeInOut: true);
                    break;
                }
                case "spark":
                {
                    var transform = new TranslateTransform();
                    AppendTransform(drawing, transform);
                    // Each 5-second cycle moves the spark 110 units in 1.4 s, then holds. The
                    // opacity fades to 0 by 1.6 s, so the return to 0 at the cycle restart happens
                    // unseen.
                    Animate(transform, TranslateTransform.XProperty, 1.4, 5.0, [(0, 0), (1.4, 110), (5, 110)], easeInOut: true);
                    Animate(drawing, DrawingGroup.OpacityProperty, 1.4, 5.0, [(0, 0), (0.3, 0.4), (1.4, 0.4), (1.6, 0), (5, 0)], easeInOut: true);
                    break;
                }
                case "track_4":
                {
                    if (pen == null || shape == null)
                    {
                        break;
                    }
                    // DashStyle lengths are measured in multiples of the pen thickness, so the
                    // path length is divided by it. For example, 100 units with a 2-unit stroke
                    // gives a length of 50.
                    var length = PathLength(shape) / pen.Thickness;
                    // One dash and one gap, each the full path length. An offset equal to the
                    // length starts the pattern in the gap, so the stroke is hidden. Animating to
                    // 0 draws it in from the start.
                    var dash = new DashStyle([length, length], length);
                    pen.DashStyle = dash;
                    // The begin time in seconds is the value TrackLength reads from the path data,
                    // or 0 when it doesn't match.
                    Animate(dash, DashStyle.OffsetProperty, length, 0, 1.1, TrackLength(source), new CubicBezierEasing(0.3, 0.7, 0.2, 1));
                    break;
                }
                case "track_5":
                {
                    if (pen == null || shape == null)
                    {
                        break;
                    }
                    var length = PathLength(shape) / pen.Thickness;
                    // A short dash, 6% of the path, followed by a gap of twice the path, so only
                    // one dash is ever visible.
                    var dash = new DashStyle([length * 0.06, length * 2], length * 0.06);
                    pen.DashStyle = dash;
                    Animate(
                        dash,
                        DashStyle.OffsetProperty,
                        TrackLength(source),
                        2.4,
                        [(0, length * 0.06), (1.68, -length), (2.4, -length)],
                        easeInOut: false);
                    break;
                }
            }
        }

        /// <summary>
        /// Resolves an SVG paint value. "none" and an unknown url reference give null. Anything
        /// else is parsed as a colour and frozen.
        /// </summary>
        private Brush? BrushFor(string paint)
        {
            if (paint == "none")
            {
                return null;
            }
            if (paint.StartsWith("url(", StringComparison.Ordinal))
            {
                return brushes.GetValueOrDefault(ReferenceId(paint));
            }
            var brush = new SolidColorBrush(ParseColor(paint));
            brush.Freeze();
            return brush;
        }

        /// <summary>
        /// Converts supported shape elements to frozen geometry and returns null for all others,
        /// such as groups. A polygon's point list becomes path markup, since coordinate pairs after
        /// an M are drawn as lines. A rect's ry falls back to its rx.
        /// </summary>
        private static Geometry? ParseShape(XElement element)
        {
            Geometry? geometry = element.Name.LocalName switch
            {
                "path" => Geometry.Parse(Value(element, "d", "")),
                "polygon" => Geometry.Parse("M " + Value(element, "points", "") + " Z"),
                "circle" => new EllipseGeometry(new Point(Number(element, "cx"), Number(element, "cy")), Number(element, "r"), Number(element, "r")),
                "rect" => new RectangleGeometry(new Rect(Number(element, "x"), Number(element, "y"), Number(element, "width"), Number(element, "height")), Number(element, "rx"), Number(element, "ry", Number(element, "rx"))),
                _ => null
            };

            if (geometry is PathGeometry path)
            {
                path.FillRule = FillRule.Nonzero;
            }
            if (geometry?.CanFreeze == true)
            {
                geometry.Freeze();
            }
            return geometry;
        }

        /// <summary>
        /// Composes an SVG transform list into one matrix. Each entry is prepended, so the
        /// last-listed transform applies to points first. For example, "translate(10,0) scale(2)"
        /// maps (1,0) to (2,0) and then to (12,0). A transform name not handled below throws.
        /// </summary>
        private static Transform ParseTransform(string value)
        {
            var result = Matrix.Identity;
            foreach (Match match in Regex.Matches(value, @"([a-z]+)\(([^)]*)\)"))
            {
                // Arguments may be separated by commas or spaces. Only the numeric tokens are
                // collected, parsed with the invariant culture.
                var values = Regex.Matches(match.Groups[2].Value, @"-?\d*\.?\d+(?:e[-+]?\d+)?")
                    .Select(static item => double.Parse(item.Value, CultureInfo.InvariantCulture))
                    .ToArray();
                var delta = Matrix.Identity;
                switch (match.Groups[1].Value)
                {
                    case "translate":
                        delta.Translate(values[0], values.Length > 1 ? values[1] : 0);
                        break;
                    case "scale":
                        // A single scale argument scales both axes uniformly.
                        delta.Scale(values[0], values.Length > 1 ? values[1] : values[0]);
                        break;
                    // With three arguments, the rotation is about (values[1], values[2]) rather
                    // than the origin.
                    case "rotate" when values.Length > 2:
                        delta.RotateAt(values[0], values[1], values[2]);
                        break;
                    case "rotate":
                        delta.Rotate(values[0]);
                        break;
                    case "matrix":
                        delta = new Matrix(values[0], values[1], values[2], values[3], values[4], values[5]);
                        break;
                    default:
                        throw new InvalidOperationException("Unsupported SVG transform: " + match.Groups[1].Value);
                }
                result.Prepend(delta);
            }
            var transform = new MatrixTransform(result);
            // Frozen because the parsed transform itself is never animated; animations use
            // transforms added by AppendTransform.
            transform.Freeze();
            return transform;
        }

        /// <summary>
        /// Keeps any existing SVG transform first in the group, so the animated transform applies
        /// after it, in the parent's coordinate space.
        /// </summary>
        private static void AppendTransform(DrawingGroup drawing, Transform transform)
        {
            if (drawing.Transform == null || drawing.Transform == Transform.Identity)
            {
                drawing.Transform = transform;
                return;
            }
            drawing.Transform = new TransformGroup { Children = [drawing.Transform, transform] };
        }

        /// <summary>
        /// The base opacity of 0 replaces any SVG opacity. The drawing stays invisible until its
        /// begin time, then fades to 1.
        /// </summary>
        private void Reveal(DrawingGroup drawing, double duration, double begin, IEasingFunction easing)
        {
            drawing.Opacity = 0;
            Animate(drawing, DrawingGroup.OpacityProperty, 0, 1, duration, begin, easing);
        }

        /// <summary>
        /// One-shot tween from from to to. HoldEnd keeps the final value after it ends. The clock
        /// is recorded so StopAnimations can reach it.
        /// </summary>
        private void Animate(Animatable target, DependencyProperty property, double from, double to, double duration, double begin, IEasingFunction easing)
        {
            var animation = new DoubleAnimation(from, to, TimeSpan.FromSeconds(duration))
            {
                BeginTime = TimeSpan.FromSeconds(begin),
                EasingFunction = easing,
                FillBehavior = FillBehavior.HoldEnd
            };
            var clock = animation.CreateClock()!;
            clocks.Add(clock);
            target.ApplyAnimationClock(property, clock);
        }

        /// <summary>
        /// Loops forever from begin. Key times are offsets within one cycle. easeInOut eases
        /// each segment in and out, otherwise segments are linear.
        /// </summary>
        private void Animate(Animatable target, DependencyProperty property, double begin, double duration, (double Time, double Value)[] keys, bool easeInOut)
        {
            var animation = new DoubleAnimationUsingKeyFrames
            {
                BeginTime = TimeSpan.FromSeconds(begin),
                Duration = TimeSpan.FromSeconds(duration),
                RepeatBehavior = RepeatBehavior.Forever
            };
            foreach (var key in keys)
            {
                // 0.42, 0, 0.58, 1 is the standard ease-in-out cubic Bezier, applied to each
                // segment between key frames.
                animation.KeyFrames.Add(easeInOut
                    ? new EasingDoubleKeyFrame(
                        key.Value,
                        KeyTime.FromTimeSpan(TimeSpan.FromSeconds(key.Time)),
                        new CubicBezierEasing(0.42, 0, 0.58, 1))
                    : new LinearDoubleKeyFrame(
                        key.Value,
                        KeyTime.FromTimeSpan(TimeSpan.FromSeconds(key.Time))));
            }
            var clock = animation.CreateClock()!;
            clocks.Add(clock);
            target.ApplyAnimationClock(property, clock);
        }

        /// <summary>
        /// Approximate stroke length: the geometry is flattened to line segments within 0.02 units
        /// and their lengths are summed. A closed figure adds its closing edge.
        /// </summary>
        private static double PathLength(Geometry geometry)
        {
            var total = 0.0;
            foreach (var figure in geometry.GetFlattenedPathGeometry(0.02, ToleranceType.Absolute).Figures)
            {
                var previous = figure.StartPoint;
                foreach (var segment in figure.Segments)
                {
                    if (segment is PolyLineSegment poly)
                    {
                        foreach (var point in poly.Points)
                        {
                            total += (point - previous).Length;
                            previous = point;
                        }
                    }
                    else if (segment is LineSegment line)
                    {
                        total += (line.Point - previous).Length;
                        previous = line.Point;
                    }
                }
                if (figure.IsClosed)
                {
                    total += (figure.StartPoint - previous).Length;
                }
            }
            // The floor of 0.01 keeps dash lengths above zero when the path is empty or
            // degenerate.
            return Math.Max(0.01, total);
        }

        private static double TrackLength(XElement element)
        {
            // Reads the first number after L in path data of the form "M x y L ...". For example,
            // "M 20 5 L 0.8 5" gives 0.8. Data in any other shape gives 0.
            var match = Regex.Match(Value(element, "d", ""), @"^M\s*-?\d*\.?\d+\s+-?\d*\.?\d+\s+L\s*(-?\d*\.?\d+)");
            return match.Success ? double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) : 0;
        }

        /// <summary>
        /// Returns the fallback only when the attribute is absent. An empty attribute value is
        /// returned as the empty string.
        /// </summary>
        private static string Value(XElement element, string name, string fallback = "")
        {
            return (string?)element.Attribute(name) ?? fallback;
        }

        /// <summary>
        /// Uses the invariant culture so a decimal point parses the same on every system locale.
        /// Values that are missing or not plain numbers, including unit suffixes, return the
        /// fallback.
        /// </summary>
        private static double Number(XElement element, string name, double fallback = 0)
        {
            return double.TryParse(Value(element, name, ""), NumberStyles.Float, CultureInfo.InvariantCulture, out var result)
                ? result
                : fallback;
        }

        /// <summary>
        /// Takes the text after the first '#' and strips trailing ')' characters, so "url(#c1)"
        /// becomes "c1". Without a '#', the whole string is kept, minus trailing parentheses.
        /// </summary>
        private static string ReferenceId(string value)
        {
            return value[(value.IndexOf('#') + 1)..].TrimEnd(')');
        }

        private static Color ParseColor(string value)
        {
            // ColorConverter accepts named colours and hex forms, and throws on text it cannot
            // parse.
            return (Color)ColorConverter.ConvertFromString(value);
        }
    }

    /// <summary>
    /// Inherited paint state passed down the tree and replaced field by field with a with
    /// expression.
    /// </summary>
    private sealed record ShapeStyle(
        string Fill = "black",
        string Stroke = "none",
        double Width = 1,
        string Cap = "butt",
        string Join = "miter");

    /// <summary>
    /// A CSS-style cubic-bezier timing curve from (0,0) to (1,1) with control points (x1,y1) and
    /// (x2,y2). EaseIn mode makes the base class use EaseInCore's result directly.
    /// </summary>
    private sealed class CubicBezierEasing : EasingFunctionBase
    {
        private readonly double x1;
        private readonly double y1;
        private readonly double x2;
        private readonly double y2;
        private readonly bool clampOverflow;

        public CubicBezierEasing(
            double x1,
            double y1,
            double x2,
            double y2,
            bool clampOverflow = false)
        {
            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;
            this.clampOverflow = clampOverflow;
            EasingMode = EasingMode.EaseIn;
        }

        /// <summary>
        /// Finds the curve parameter whose x equals time, then returns the y at that parameter.
        /// When clampOverflow is false, y may leave 0..1 if a control y does.
        /// </summary>
        protected override double EaseInCore(double time)
        {
            if (time <= 0)
            {
                return 0;
            }
            if (time >= 1)
            {
                return 1;
            }
            // Bisection relies on x rising with the parameter, which holds when x1 and x2 lie in
            // 0..1, as they do at every construction here.
            var low = 0.0;
            var high = 1.0;
            var parameter = time;
            // The first probe is at time itself. Each later step halves the interval, so 16 steps
            // narrow the parameter to about 1/65536.
            for (var i = 0; i < 16; i++)
            {
                if (Cubic(parameter, x1, x2) < time)
                {
                    low = parameter;
                }
                else
                {
                    high = parameter;
                }
                parameter = (low + high) / 2;
            }
            var eased = Cubic(parameter, y1, y2);
            return clampOverflow ? Math.Clamp(eased, 0, 1) : eased;
        }

        /// <summary>
        /// One coordinate of the Bezier with end values 0 and 1 and control values point1 and
        /// point2. For example, value 0.5 with controls 1.4 and 1 gives 1.025.
        /// </summary>
        private static double Cubic(double value, double point1, double point2)
        {
            return 3 * (1 - value) * (1 - value) * value * point1
                + 3 * (1 - value) * value * value * point2
                + value * value * value;
        }

        /// <summary>
        /// Freezable clones are built through this method, so passing every field keeps copies on
        /// the same curve.
        /// </summary>
        protected override Freezable CreateInstanceCore() => new CubicBezierEasing(x1, y1, x2, y2, clampOverflow);
    }
}
