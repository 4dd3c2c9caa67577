/*
 * Recycles a fixed pool of item views for a long NGUI scroll list laid out as a grid of
 * _maxPerLine columns. Initialize finds the parent scroll view, sizes the pool at enough lines to
 * fill the view plus two, and adds two thin bound widgets whose positions set the scrollable
 * height. Initialize must run before SetAdapter, which creates the holders from the adapter. As
 * the panel's clip moves, the first visible line is computed from the clip offset. The holders act
 * as a ring indexed from _pointer: a one-line scroll rebinds only the line that came into view,
 * and larger jumps rebind every line.
 */
using UnityEngine;

namespace ThirdParty.EndlessScroll
{
    public class EndlessScrollListWrapper : MonoBehaviour
    {
        /// <summary>
        /// Columns per line; each scrolled line moves the ring pointer by this many holders.
        /// </summary>
        [SerializeField] private int _maxPerLine;
        [SerializeField] private float _cellWidth;
        [SerializeField] private float _cellHeight;

        private UIPanel _panel;
        private UIScrollView _scrollView;
        private EndlessScrollListAdapter _adapter;

        /// <summary>
        /// Empty widgets at the top and bottom of the content. The holders cover only the visible
        /// part, so these positions give the scroll view its full height.
        /// </summary>
        private Transform _topBoundObject;
        private Transform _bottomBoundObject;

        /// <summary>
        /// Holders in use: the item count capped at the pool size. The ring wraps at this value,
        /// not at the pool length.
        /// </summary>
        private int _bufferSize;
        private int _targetLineCount;
        /// <summary>
        /// -1 means no line has been laid out yet.
        /// </summary>
        private int _currentStartLineIndex = -1;
        /// <summary>
        /// Highest start line allowed, so the final lines of items still fill the buffer.
        /// </summary>
        private int _maxLineIndex;

        private float _topOffset;
        private float _leftOffset;
        private float _topBoundPosition;

        private float _viewLength;
        private float _viewWidth;
        /// <summary>
        /// Holder slot showing the first item of the first visible line.
        /// </summary>
        private int _pointer;

        private Transform[] _viewHolders;

        public void Initialize()
        {
            _scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
            _panel = _scrollView.panel;

            _viewLength = _panel.GetViewSize().y;
            _viewWidth = _panel.GetViewSize().x;
            _pointer = 0;

            // E.g. view 500 high with cells 100 high: 5 + 2 = 7 lines, which covers a partly shown
            // line at each edge.
            _targetLineCount = Mathf.RoundToInt(_viewLength / _cellHeight) + 2;

            CreateEmptyBoundsObjects();
            // A zero height is raised to the view length, which places the bounds before any items
            // exist.
            ApplyNewHeight(0);

            _panel.onClipMove += OnPanelMove;
        }

        public void SetAdapter(EndlessScrollListAdapter adapter)
        {
            _adapter = adapter;
            // Rebuilds the pool for this adapter, destroying any earlier holders, then lays out
            // the current items.
            CreateViewHolders(_targetLineCount);
            SizeChanged();
        }

        /// <summary>
        /// Call after the item count changes. With no adapter nothing is touched; with zero items
        /// every holder is disabled and the content shrinks to the view.
        /// </summary>
        public void SizeChanged()
        {
            if (_adapter == null) {
                return;
            }

            // With fewer items than holders, the extra holders stay disabled.
            int newBufferSize = Mathf.Min(_adapter.GetItemsCount(), _viewHolders.Length);
            if (newBufferSize != _bufferSize) {
                _bufferSize = newBufferSize;
                for (var i = 0; i < _viewHolders.Length; i++) {
                    if (i < _bufferSize) {
                        _adapter.EnableView(_viewHolders[i]);
                    }
                    else {
                        _adapter.DisableView(_viewHolders[i]);
                    }
                }
            }

            _maxLineIndex = Mathf.Max(0, Mathf.CeilToInt((_adapter.GetItemsCount() - _bufferSize) / (float) _maxPerLine));
            // The height counts every line, a partial last line included; e.g. 25 items in 3
            // columns at 100 high give 9 lines, 900.
            ApplyNewHeight(_cellHeight * Mathf.CeilToInt(_adapter.GetItemsCount() / (float) _maxPerLine));

            UpdateLinesPosition(true);
        }

        /// <summary>
        /// Rebinds the visible holders in place, without moving them, after item data changes; the
        /// holders past the last item of a partial last line are left alone.
        /// </summary>
        public void NotifyOnChange()
        {
            // Item start line * _maxPerLine + i lands in slot (_pointer + i) % _bufferSize, the
            // same slot UpdateLine uses.
            for (var i = 0; i < _bufferSize && _currentStartLineIndex * _maxPerLine + i < _adapter.GetItemsCount(); i++) {
                var viewHolder = _viewHolders[(_pointer + i) % _bufferSize];
                _adapter.UpdateView(viewHolder, _currentStartLineIndex * _maxPerLine + i);
            }
        }

        #region implementation

        private void OnPanelMove(UIPanel panel)
        {
            if (_adapter == null) {
                return;
            }

            UpdateLinesPosition();
        }

        private void UpdateLinesPosition(bool force = false)
        {
            // With no items there is nothing to place, and the holders stay as SizeChanged left
            // them.
            if (_adapter.GetItemsCount() == 0) {
                return;
            }

            var lineIndex = GetLineIndexByCurrentClipOffset();
            var lineOffset = lineIndex - _currentStartLineIndex;
            // Scrolling within the same line changes nothing.
            if (!force && lineOffset == 0) {
                return;
            }

            _currentStartLineIndex = lineIndex;
            // Lines the buffer holds; e.g. 21 holders in 3 columns make 7.
            var linesInBuffer = Mathf.CeilToInt(_bufferSize / (float) _maxPerLine);
            // Centre of the start line's first cell; each holder is placed relative to it.
            var startPosition = new Vector3(_leftOffset, _topOffset - _currentStartLineIndex * _cellHeight, 0);

            // A forced layout restarts the ring at slot 0 and rebinds every line.
            if (force) {
                _pointer = 0;
                for (var i = 0; i < linesInBuffer; i++) {
                    UpdateLine(i, startPosition);
                }
            }
            else if (lineOffset == 1) {
                // One line down: the old top line's holders become the new bottom line, so only
                // that line is rebound.
                _pointer += _maxPerLine;
                if (_pointer >= _bufferSize) {
                    _pointer -= _bufferSize;
                }

                UpdateLine(linesInBuffer - 1, startPosition);
            }
            else if (lineOffset == -1) {
                // One line up: the old bottom line's holders become the new top line.
                _pointer -= _maxPerLine;
                if (_pointer < 0) {
                    _pointer += _bufferSize;
                }

                UpdateLine(0, startPosition);
            }
            else {
                // A larger jump rotates the pointer by the whole offset and rebinds all lines. C#
                // % keeps the sign of a negative left side, hence the correction below.
                _pointer = (_pointer + lineOffset * _maxPerLine) % _bufferSize;
                if (_pointer < 0) {
                    _pointer += _bufferSize;
                }

                for (int i = 0; i < linesInBuffer; i++) {
                    UpdateLine(i, startPosition);
                }
            }
        }

        private void UpdateLine(int lineShift, Vector3 startPosition)
        {
            var lineIndex = _currentStartLineIndex + lineShift;
            // The last line may be partial; only its filled cells are placed, and the remaining
            // holders are left where they were.
            int buildLeft = GetItemCountInLine(lineIndex);
            var lineStartPointer = _pointer + lineShift * _maxPerLine;
            for (var j = 0; j < buildLeft; j++) {
                var viewHolder = _viewHolders[(lineStartPointer + j) % _bufferSize];
                // Each column steps right by _cellWidth and each line down by _cellHeight from the
                // start position.
                viewHolder.localPosition = startPosition + new Vector3(j * _cellWidth, -lineShift * _cellHeight, 0);
                _adapter.UpdateView(viewHolder, lineIndex * _maxPerLine + j);
            }
        }

        private void ApplyNewHeight(float height)
        {
            // Content is never shorter than the view, so a short list still spans it.
            height = Mathf.Max(_viewLength, height);

            var topPosition = _topBoundObject.localPosition;
            var bottomPosition = _bottomBoundObject.localPosition;

            var clipTopY = _panel.baseClipRegion.y;
            var clipLeftX = _panel.baseClipRegion.x;
            // Bounds are centred on the clip region's y; e.g. height 900 and clip y 0 put the top
            // at 450 and the bottom at -450.
            topPosition.y = height / 2 + clipTopY;
            bottomPosition.y = -height / 2 + clipTopY;

            _topBoundObject.localPosition = topPosition;
            _bottomBoundObject.localPosition = bottomPosition;

            // Centre y of the first line's cells.
            _topOffset = topPosition.y - _cellHeight / 2;
            _topBoundPosition = 0.5f * (height - _viewLength - _cellHeight);

            // Centre x of the first column, aligned to the left edge of the clip region.
            _leftOffset = clipLeftX + 0.5f * (_cellWidth - _viewWidth);

            // Moves the panel down and its clip offset up by the same amount, so the view starts
            // at the top of the content while the content stays put on screen.
            var panelClipMove = 0.5f * (height - _viewLength);
            _scrollView.InvalidateBounds();
            _panel.cachedTransform.localPosition = Vector3.down * panelClipMove;
            _panel.clipOffset = new Vector2(0, panelClipMove);

            // Stops any spring motion that would pull the panel away from the position just set.
            _scrollView.DisableSpring();
        }

        private void CreateEmptyBoundsObjects()
        {
            GameObject topBoundObject = CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers.AssetResourcesManager.CreateEmptyGameObject("TopBound", _panel.cachedTransform);
            GameObject bottomBoundObject = CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers.AssetResourcesManager.CreateEmptyGameObject("BottomBound", _panel.cachedTransform);

            var topWidget = topBoundObject.AddComponent<UIWidget>();
            var bottomWidget = bottomBoundObject.AddComponent<UIWidget>();

            topWidget.width = (int) _viewWidth;
            // The widgets are thin and as wide as the view, so only their y positions extend the
            // content.
            topWidget.height = 2;
            bottomWidget.width = topWidget.width;
            bottomWidget.height = 2;

            _topBoundObject = topBoundObject.transform;
            _bottomBoundObject = bottomBoundObject.transform;
        }

        private void CreateViewHolders(int lineCount)
        {
            // Destroys the holders of an earlier pool before building a new one.
            for (int i = 0; _viewHolders != null && i < _viewHolders.Length; i++) {
                Destroy(_viewHolders[i].gameObject);
            }

            // Reset so that SizeChanged sees a change and enables holders in the new pool.
            _bufferSize = 0;

            _viewHolders = new Transform[lineCount * _maxPerLine];
            for (var i = 0; i < _viewHolders.Length; i++) {
                var holder = _adapter.CreateViewHolder(_scrollView, _panel.cachedGameObject);
                // New holders start disabled, and SizeChanged enables as many as there are items.
                _adapter.DisableView(holder);
                _viewHolders[i] = holder;
            }
        }

        private int GetItemCountInLine(int lineIndex)
        {
            var totalCount = _adapter.GetItemsCount();
            if (lineIndex == totalCount / _maxPerLine) {
                var pointer = totalCount % _maxPerLine;
                if (pointer > 0) {
                    return pointer;
                }
            }

            return _maxPerLine;
        }

        private int GetLineIndexByCurrentClipOffset()
        {
            // Floors the distance below the top position in whole cells, then clamps; e.g. top
            // position 150, clip offset -120, cell 100: floor(2.7) = 2.
            int lineIndex = Mathf.FloorToInt((_topBoundPosition - _panel.clipOffset.y) / _cellHeight);
            return Mathf.Clamp(lineIndex, 0, _maxLineIndex);
        }

        #endregion
    }
}
