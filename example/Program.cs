/*
 * Builds a small scene and a colour scale HUD on the recording canvas, renders them once and
 * prints the recorded calls. It then drives the HUD with mouse input. The scene and the HUD are
 * given the same counted texture reference. The HUD is registered after the scene, so its calls
 * close each frame. Its markers are located from the quads recorded by the last refresh, so a
 * refresh must run before any marker is pressed.
 */
using System;
using System.Drawing;
using System.Linq;
using OpenGLCanvas3DLib;
using OpenGLCanvas3DProps.Components;
using OpenGLCanvas3DProps.HUDs;
using OpenGLCanvas3DProps.Overlays;
using OpenGLCanvasBase;

namespace OpenGLCanvas3DProps.Example
{
    /// <summary>
    /// Shows a small scene and a colour scale HUD on the canvas stand-in, then drags the HUD's max
    /// marker and clicks its min marker, printing the recorded draw calls and each scale change.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            StubCanvas canvas = new StubCanvas();
            // The same counted reference is handed to both the scene and the HUD below.
            CountedRef<ManagedTexture> colorScale = new CountedRef<ManagedTexture>(new ManagedTexture(new Bitmap(258, 1)));
            CountedRef<ManagedTexture> image = new CountedRef<ManagedTexture>(new ManagedTexture(new Bitmap(64, 64)));

            ComponentsOverlay scene = new ComponentsOverlay(canvas, true);
            scene.Nodes.Add(new NodeComponent(new PointF3D(0, 0, 0)) { Name = "origin", Vector = new PointF3D(0, 0, 1) });
            scene.Lines.Add(new LineComponent(new NodeComponent(new PointF3D(1, 0, 0)), new NodeComponent(new PointF3D(1, 2, 0))) { Name = "edge" });
            scene.Polylines.Add(new PolylineComponent(new NodeComponent(new PointF3D(2, 0, 0)), new NodeComponent(new PointF3D(4, 0, 0)), new NodeComponent(new PointF3D(3, 1, 0)))
            {
                PlainLineOnly = true,
                DivisionLabels = new[] { "a", "b" }
            });
            OuterPolygon quad = OuterPolygon.CreateTexturedQuad(new PointF(-2, -2), new SizeF(1, 1), true, 0f);
            quad.ImageTexture = image;
            scene.OuterPolys.Add(quad);
            // The node values 0, 5 and 10 span exactly MinValue..MaxValue, and the single index
            // group below joins the three nodes into one triangle.
            InnerPolygon inner = new InnerPolygon { Appearance = InnerPolygonAppearanceType.ValueMappedPolygon, MinValue = 0, MaxValue = 10 };
            inner.Nodes.Add(new NodeComponent(new PointF3D(0, 3, 0), 0f));
            inner.Nodes.Add(new NodeComponent(new PointF3D(1, 3, 0), 5f));
            inner.Nodes.Add(new NodeComponent(new PointF3D(0, 4, 0), 10f));
            inner.SetIndexGroups(new[] { new uint[] { 0, 1, 2 } });
            scene.InnerPolys.Add(inner);
            scene.ColorScaleTexture = colorScale;

            ColorScaleHud hud = new ColorScaleHud(canvas, true)
            {
                Title = "Value",
                ControlEnabled = true,
                LocalMin = 0,
                LocalMax = 10,
                GlobalMin = -5,
                GlobalMax = 20,
                RangeType = ScaleRangeType.Local,
                ColorScaleTexture = colorScale
            };
            hud.ScaleChanged += (sender, e) => Console.WriteLine("ScaleChanged: {0} {1} {2}", e.RangeType, e.MinValue, e.MaxValue);

            // Registration order is drawing order: the scene renders first on each refresh and the
            // HUD's calls come after it.
            canvas.Overlays.Add(scene);
            canvas.Overlays.Add(hud);
            canvas.RefreshWindow();
            foreach (RenderCall call in canvas.RenderService.Calls) Console.WriteLine(call);

            // Index 1 picks the max marker from the frame recorded by RefreshWindow; without that
            // refresh there would be no marker quads to find.
            Point maxMarker = MarkerCentre(canvas, 1);
            canvas.Press(maxMarker);
            canvas.Move(new Point(maxMarker.X + 5, maxMarker.Y));
            canvas.Release(new Point(maxMarker.X + 5, maxMarker.Y));

            // Read again after the drag, because a redraw during the drag may have changed the
            // recorded frame.
            Point minMarker = MarkerCentre(canvas, 0);
            canvas.Press(minMarker);
            canvas.Release(minMarker);
        }

        /// <summary>
        /// The HUD's markers are the 7.5 pixel squares it drew last, min first.
        /// </summary>
        private static Point MarkerCentre(StubCanvas canvas, int index)
        {
            PointF3D corner = (PointF3D)canvas.RenderService.Calls.Where(call => call.Name == "RenderZAlignedOrthoQuad" && (float)call.Args[1] == 7.5f).ElementAt(index).Args[0];
            // The centre is the corner plus half of 7.5 on each axis, rounded because mouse events
            // take whole pixels; a corner at (500.2, 560) gives (504, 564).
            return Point.Round(new PointF(corner.X + 3.75f, corner.Y + 3.75f));
        }
    }
}
