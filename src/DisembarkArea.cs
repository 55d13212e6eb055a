/*
 * Lays out a grid of drop-off points around a vehicle's view and hands them out to staff leaving
 * the vehicle. A point is available only if no staff member occupies it and the grid has not
 * already handed it out (`isFree`). The grid is built lazily on the first request and rebuilt
 * after `Owner` changes, so a new owner always starts with fresh, all-free points. `GetFreePoints`
 * first tries to take every requested point from one grid column, then falls back to a scan over
 * the whole grid.
 */
using Fragment.RescueMobile;
using UnityEngine;

public class DisembarkArea : MonoBehaviour
{
    #region Nested

    /// <summary>
    /// Carries two separate availability flags: the occupying staff member, set by `Occupy`, and
    /// `isFree`, cleared when the grid hands the point out.
    /// </summary>
    public class DisembarkAreaPoint
    {
        public Vector3 position;

        public bool isFree;

        private int _id;
        private Staff _occupyingStaffMember;
        public DisembarkAreaPoint(Vector3 position = new Vector3())
        {
            this.position = position;
            _id = GetNewId();
            _occupyingStaffMember = null;
            isFree = true;
        }

        public int Id
        {
            get { return _id; }
        }

        #region ID stuff

        /// <summary>
        /// Shared by all points and never reset, so rebuilding the grid keeps issuing higher IDs.
        /// </summary>
        private static int _idCounter = 0;

        protected static int GetNewId()
        {
            return _idCounter++;
        }

        #endregion

        public bool IsFree()
        {
            return _occupyingStaffMember == null;
        }

        public bool Occupy(Staff staffMember)
        {
            if (IsFree() == false)
            {
                return false;
            }
            _occupyingStaffMember = staffMember;
            return true;
        }
        private void HandleUnitMoved()
        {
            _occupyingStaffMember = null;
            isFree = false;
        }
    }


    #endregion

    private bool _isAreaInitialized = false;
    private Vehicle _owner;

    private DisembarkAreaPoint[,] _disembarkAreaGrid;

    private int _gridSize = 1;
    private int _areaWidth = 4;
    private int _areaHeight = 4;
    public Vehicle Owner
    {
        get
        {
            return _owner;
        }
        set
        {
            if (Owner != null)
            {
            }
            // Clearing the flag makes the next `GetFreePoints` call build a new grid at the area's
            // current position.
            _owner = value;
            _isAreaInitialized = false;
        }
    }

    private void HandleUnitMoved()
    {
        _isAreaInitialized = false;
    }

    /// <summary>
    /// Integer arithmetic throughout. With the defaults (width 4, height 4, grid size 1) and center
    /// x = 10, the four columns sit at x = 8, 9, 10 and 11, so the grid runs from center−2 to
    /// center+1. Only x and z are set; y stays 0.
    /// </summary>
    private void InitDisembarkArea()
    {
        int xCount = _areaWidth/_gridSize;
        int zCount = _areaHeight/_gridSize;
        _disembarkAreaGrid = new DisembarkAreaPoint[zCount,xCount];
        Vector3 center = transform.position;
        

        for (int z = 0; z < zCount; z++)
        {
            for (int x = 0; x < xCount; x++)
            {
                Vector3 position = Vector3.zero;
                position.x = center.x - _areaWidth/2 + _gridSize * x;
                position.z = center.z - _areaHeight/2 + _gridSize* z;
                _disembarkAreaGrid[z, x] = new DisembarkAreaPoint(position);

            }
        }
        _isAreaInitialized = true;

    }

    /// <summary>
    /// A request is served from a single column when possible; otherwise free points are gathered
    /// in column order.
    /// </summary>
    public DisembarkAreaPoint[] GetFreePoints(int numberOfPoints)
    {
        if (!_isAreaInitialized)
        {
            InitDisembarkArea();
        }
        DisembarkAreaPoint[] points;
        if (GetFreePointsFromSameRow(numberOfPoints, out points))
        {
            return points;
        }

        // Every entry starts as a new placeholder at the area's own position, so entries not
        // filled from the grid still hold a usable position.
        points = new DisembarkAreaPoint[numberOfPoints];
        for (int n = 0; n < numberOfPoints; n++)
        {
            points[n] = new DisembarkAreaPoint(transform.position);
        }

        int index = 0;
        for (int x = 0; x < _disembarkAreaGrid.GetLength(1); x++)
        {
            for(int z = 0; z < _disembarkAreaGrid.GetLength(0); z++)
            if (_disembarkAreaGrid[z, x].IsFree() && _disembarkAreaGrid[z, x].isFree)
            {
                points[index] = _disembarkAreaGrid[z, x];
                _disembarkAreaGrid[z, x].isFree = false;
                index++;
                if (index >= numberOfPoints)
                {
                    return points;
                }
            }
        }
        return points;
    }

    /// <summary>
    /// The grid is indexed `[z, x]`, so each pass covers one x column across all z. For example, a
    /// request for 3 with column 0 all free returns the points at z = 0, 1 and 2. A request for
    /// more than the column height (4 by default) can never succeed here.
    /// </summary>
    private bool GetFreePointsFromSameRow(int numberOfPoints, out DisembarkAreaPoint[] points)
    {
        points = new DisembarkAreaPoint[numberOfPoints];
        for (int i = 0; i < _disembarkAreaGrid.GetLength(1); i++)
        {
            int index = 0;
            for (int n = 0; n < _disembarkAreaGrid.GetLength(0); n++)
            {
                if (_disembarkAreaGrid[n, i].IsFree() && _disembarkAreaGrid[n, i].isFree)
                {
                    points[index] = _disembarkAreaGrid[n, i];
                    _disembarkAreaGrid[n, i].isFree = false;
                    index++;
                    if (index >= numberOfPoints)
                    {
                        return true;
                    }
                }
            }
            for (int k = 0; k < index; k++)
            {
                points[k].isFree = true;
            }
        }
        return false;
    }

    /// <summary>
    /// Editor-only visual: draws a small cube at each grid point once the grid exists.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (_isAreaInitialized && _disembarkAreaGrid != null)
        {
            for (int x = 0; x < _disembarkAreaGrid.GetLength(1); x++)
            {
                for (int z = 0; z < _disembarkAreaGrid.GetLength(0); z++)
                {
                    Gizmos.DrawCube(_disembarkAreaGrid[z, x].position, new Vector3(0.1f, 0.1f, 0.1f));
                }
            }
        }

    }



}
