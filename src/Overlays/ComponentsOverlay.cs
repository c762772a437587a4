/*
 * Holds scene components in seven typed lists and draws them in one pass: polygons filtered by
 * PolygonVisibility, then lines, polylines, spheres, cylinders, line labels and nodes. MainNodes
 * and AllNodes flatten the node sets from those lists. SetAsReference snapshots the MainNodes
 * positions, and each render connects those points by index to the current positions. The color
 * scale texture is a counted reference owned by this overlay. It is pushed to the render service
 * on assignment and at every render, and released on replacement or Destroy.
 */
using OpenGLCanvas3DLib;
using OpenGLCanvasBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using OpenGLCanvas3DProps.Components;

namespace OpenGLCanvas3DProps.Overlays
{
  public class ComponentsOverlay : GLSceneOverlayBase
  {
    public static readonly Color DefaultLineColor = Color.BlueViolet;

    private readonly List<NodeComponent> _nodes = new List<NodeComponent>();
    private readonly List<LineComponent> _lines = new List<LineComponent>();
    private readonly List<PolylineComponent> _polylines = new List<PolylineComponent>();
    private readonly List<OuterPolygon> _outerPolys= new List<OuterPolygon>();
    private readonly List<InnerPolygon> _innerPolys = new List<InnerPolygon>();
    private readonly List<SphereComponent> _spheres = new List<SphereComponent>();
    private readonly List<CylinderComponent> _cylinders = new List<CylinderComponent>();

    /// <summary>
    /// Owned copy of the assigned texture; null means no color scale, which yields id 0 and width
    /// 0.
    /// </summary>
    private CountedRef<ManagedTexture> _colorScaleTexture = null;

    /// <summary>
    /// Positions captured by SetAsReference; empty until then, so no reference lines are drawn.
    /// </summary>
    private List<PointF3D> _reference = new List<PointF3D>();

    public ComponentsOverlay(IUserInteractive userInteraction, bool autoRefresh) : base(userInteraction, autoRefresh)
    {
      // Defaults for the reference lines drawn from _reference to the current node positions.
      LineColor = DefaultLineColor;
      LineWidth = 1.5f;
    }

    public Color LineColor { get; set; }
    public float LineWidth { get; set; }
    public PolygonVisibilityType PolygonVisibility { get; set; }

    /// <summary>
    /// Lazily yields every component in a fixed type order; the backing lists must not be changed
    /// while this is being enumerated.
    /// </summary>
    public IEnumerable<GLComponentBase> Components
    {
      get
      {
        foreach (var node in _nodes) yield return node;
        foreach (var line in _lines) yield return line;
        foreach (var polyline in _polylines) yield return polyline;
        foreach (var poly in _outerPolys) yield return poly;
        foreach (var poly in _innerPolys) yield return poly;
        foreach (var sphere in _spheres) yield return sphere;
        foreach (var cylinder in _cylinders) yield return cylinder;
      }
    }
    /// <summary>
    /// These return the live backing lists, so items added or removed through them are rendered,
    /// disposed and cleared by this overlay.
    /// </summary>
    public IList<NodeComponent> Nodes { get { return _nodes; } }
    public IList<LineComponent> Lines { get { return _lines; } }
    public IList<PolylineComponent> Polylines { get { return _polylines; } }
    public IList<OuterPolygon> OuterPolys { get { return _outerPolys; } }
    public IList<InnerPolygon> InnerPolys { get { return _innerPolys; } }
    public IList<SphereComponent> Spheres { get { return _spheres; } }
    public IList<CylinderComponent> Cylinders { get { return _cylinders; } }

    public List<NodeComponent> MainNodes
    {
      get
      {
        // ToList makes a fresh copy, so the caller and AllNodes can append to the result without
        // touching _nodes; shared nodes are not deduplicated.
        var nodes = Nodes.ToList();
        foreach (var line in Lines)
        {
          nodes.Add(line.StartNode);
          nodes.Add(line.EndNode);
        }
        foreach (var polyline in Polylines)
          nodes.AddRange(polyline.GetAllNodes());
        // Outer polygon nodes go last, so toggling their visibility changes only the tail of the
        // list and leaves the index pairing with _reference intact for earlier entries.
        if (PolygonVisibility == PolygonVisibilityType.All || PolygonVisibility == PolygonVisibilityType.OuterOnly)
        {
          foreach (var poly in OuterPolys)
            foreach (var node in poly.Nodes)
              nodes.Add(node);
        }
        return nodes;
      }
    }

    public List<NodeComponent> AllNodes
    {
      get
      {
        var nodes = MainNodes;
        // Adds outer polygon nodes only when MainNodes left them out, so for the four visibility
        // values tested here they appear exactly once.
        if (PolygonVisibility == PolygonVisibilityType.InnerOnly || PolygonVisibility == PolygonVisibilityType.None)
        {
          foreach (var poly in OuterPolys)
            foreach (var node in poly.Nodes)
              nodes.Add(node);
        }
        foreach (var poly in InnerPolys)
          foreach (var node in poly.Nodes)
            nodes.Add(node);
        return nodes;
      }
    }

    public CountedRef<ManagedTexture> ColorScaleTexture
    {
      get { return _colorScaleTexture; }
      set
      {
        // A non-null value is copied before the previous texture is released, so this overlay
        // holds its own counted reference even when the current one is assigned; null clears it.
        CountedRef<ManagedTexture> copy = value?.Copy();
        RemoveColorScaleTextureIfAny();
        _colorScaleTexture = copy;

        // The render service update runs on the RC thread; a refresh is requested only when inner
        // polygons exist.
        UserInteractive.RunOnRCThread(() => RenderService.SetCurrentColorScale(ColorScaleTextureId, ColorScaleTextureWidth));
        if (_innerPolys.Count > 0) AutoRefreshWindow();
      }
    }

    private uint ColorScaleTextureId
    {
      get { return ColorScaleTexture?.Value.Identifier ?? 0; }
    }

    private int ColorScaleTextureWidth
    {
      get { return ColorScaleTexture?.Value.Width ?? 0; }
    }

    public void Clear()
    {
      // Returns early on an empty overlay so no refresh is triggered; otherwise components are
      // disposed before the lists are emptied.
      if (!Components.Any()) return;
      foreach (var component in Components) component.Dispose();
      _nodes.Clear();
      _lines.Clear();
      _polylines.Clear();
      _outerPolys.Clear();
      _innerPolys.Clear();
      _spheres.Clear();
      _cylinders.Clear();
      AutoRefreshWindow();
    }

    public void SetAsReference()
    {
      // Captures positions, not nodes, so later moves of the nodes show as reference lines from
      // these fixed points.
      _reference = MainNodes.Select(item => item.Position).ToList();
      AutoRefreshWindow();
    }

    private void RemoveColorScaleTextureIfAny()
    {
      if (_colorScaleTexture != null)
      {
        _colorScaleTexture.Dispose();
        _colorScaleTexture = null;
      }
    }

    protected override void DoRender()
    {
      // Re-applied at the start of each render, before any polygon is drawn.
      RenderService.SetCurrentColorScale(ColorScaleTextureId, ColorScaleTextureWidth);
      if (PolygonVisibility == PolygonVisibilityType.All || PolygonVisibility == PolygonVisibilityType.OuterOnly)
      {
        foreach (var poly in OuterPolys)
        {
          // Each polygon takes the current multiplier right before it is drawn.
          poly.VectorMultiplier = UserInteractive.VectorMultiplier;
          poly.Render(RenderService);
        }
      }

      if (PolygonVisibility == PolygonVisibilityType.All || PolygonVisibility == PolygonVisibilityType.InnerOnly)
      {
        foreach (var poly in InnerPolys)
        {
          poly.VectorMultiplier = UserInteractive.VectorMultiplier;
          poly.Render(RenderService);
        }
      }

      foreach (var line in Lines) line.Render(RenderService);
      foreach (var polyline in Polylines) polyline.Render(RenderService);
      foreach (var sphere in Spheres) sphere.Render(RenderService);
      foreach (var cylinder in Cylinders) cylinder.Render(RenderService);

      // Labels of visible lines and polylines are drawn after all geometry.
      foreach (var line in Lines.Concat(Polylines))
      {
        if (line.Visible) line.RenderText(RenderService);
      }
      foreach (var node in Nodes)
      {
        node.VectorMultiplier = UserInteractive.VectorMultiplier;
        node.Render(RenderService);
      }

      var mainNodes = MainNodes;
      // Pairs by index up to the shorter list: with 5 reference points and 3 main nodes, 3 lines
      // are drawn; hidden nodes are skipped but keep their index.
      for (var i = 0; i < Math.Min(mainNodes.Count, _reference.Count); i++)
      {
        var nodeComponent = mainNodes[i];
        if (nodeComponent.Visible) RenderService.RenderLine(_reference[i], nodeComponent.Position, LineColor, LineWidth, false);
      }
    }

    public override RectangleF3D? CalculateBoundingBox()
    {
      // AllNodes includes polygon nodes whatever PolygonVisibility is, but only nodes with Visible
      // set count; with none the result is null.
      var visibles = AllNodes.Where(n => n.Visible).ToArray();
      if (visibles.Length == 0) return null;
      // The minimum corner subtracts each node's Size, so a node at X 0 with Size 1 pushes
      // minPoint.X to -1.
      var minPoint = new PointF3D(
        visibles.Min(n => n.Position.X - n.Size),
        visibles.Min(n => n.Position.Y - n.Size),
        visibles.Min(n => n.Position.Z - n.Size));
      // The extent, not the far corner: max minus min per axis. With X spanning -1..4 after size
      // padding, minPoint.X is -1 and this X is 5.
      var size = new PointF3D(
        visibles.Max(n => n.Position.X + n.Size) - minPoint.X,
        visibles.Max(n => n.Position.Y + n.Size) - minPoint.Y,
        visibles.Max(n => n.Position.Z + n.Size) - minPoint.Z);
      return new RectangleF3D(minPoint, size);
    }

    protected override void Destroy()
    {
      RemoveColorScaleTextureIfAny();
      // Disposes components without emptying the lists.
      foreach (var component in Components) component.Dispose();
    }
  }
}
