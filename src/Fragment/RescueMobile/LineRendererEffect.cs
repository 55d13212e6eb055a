/*
 * Draws a two-point line with a LineRenderer on a GameObject it creates itself. Start builds the
 * renderer once, and End destroys its GameObject. The position setters store values in fields, so
 * positions set before Start are applied when the renderer is built and later ones go straight to
 * the live renderer. Pause and Resume do nothing.
 */
using UnityEngine;

namespace Fragment.RescueMobile
{
    public class LineRendererEffect : IEffect, ILineEffect
    {
        private const string ShaderName = "VertexLit";
        private readonly Color _lineColor;
        private readonly float _startWidth;
        private readonly float _endWidth;


        private LineRenderer _renderer;
        private Vector3 _startPosition;
        private Vector3 _endPosition;

        /// <summary>
        /// Uses the same width at both ends.
        /// </summary>
        public LineRendererEffect(Color lineColor, float lineWidth)
            : this(lineColor, lineWidth, lineWidth)
        {

        }

        public LineRendererEffect(Color lineColor, float startWidth, float endWidth)
        {
            _lineColor = lineColor;
            _startWidth = startWidth;
            _endWidth = endWidth;
        }

        public Vector3 StartPosition
        {
            get { return _startPosition; }
            set
            {
                _startPosition = value;
                if (_renderer != null)  
                    _renderer.SetPosition(0, value);
            }
        }

        public Vector3 EndPosition
        {
            get { return _endPosition; }
            set
            {
                _endPosition = value;
                if (_renderer != null) 
                    _renderer.SetPosition(1, value);
            }
        }

        private void InitRenderer()
        {
            var gameObject = new GameObject("LineEffect");
            _renderer = gameObject.AddComponent<LineRenderer>();
            // Each build makes a new material from the shader named by ShaderName and tints it
            // with the line color.
            _renderer.material = new Material(Shader.Find(ShaderName));
            _renderer.material.color = _lineColor;
            // Vertex 0 is the start point and vertex 1 the end point, matching the indexes used by
            // the property setters.
            _renderer.SetVertexCount(2);
            _renderer.SetPosition(0, _startPosition);
            _renderer.SetPosition(1, _endPosition);
            _renderer.SetWidth(_startWidth, _endWidth);
        }

        #region IEffect implementation

        public void Start()
        {
            if (_renderer == null)
                InitRenderer();
        }

        public void Pause()
        {
        }

        public void Resume()
        {
        }

        public void End()
        {
            if (_renderer != null)
            {
                GameObject.Destroy(_renderer.sharedMaterial);
                GameObject.Destroy(_renderer.gameObject);
            }
            // Clearing the reference makes the setters skip the renderer and lets a later Start
            // build a new one.
            _renderer = null;
        }

        #endregion

        #region ILineEffect implementation

        public void SetPosition(Vector3 start, Vector3 end)
        {
            StartPosition = start;
            EndPosition = end;
        }

        #endregion
    }
}
