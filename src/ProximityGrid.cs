/*
 * Buckets objects into square-ish cells of a fixed size for quick neighbourhood lookups. Two maps
 * must stay in step: cell to its set of objects, and object to its cell. Add calls Remove first,
 * so each object sits in at most one cell. GetNearby gathers the block of cells around a location.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProximityGrid<T>
{
    public ProximityGrid(Vector2 gridSize)
    {
        _gridSize = gridSize;
    }

    public IEnumerable<T> GetAt(Vector2 location)
    {
        var coordinates = LocationToCoordinates(location);

        HashSet<T> objects;
        if (_coordinatesToObjects.TryGetValue(coordinates, out objects))
        {
            // Returns the live set, so later Add or Remove calls change what this sequence yields.
            return objects;
        }
        else
        {
            return Enumerable.Empty<T>();
        }
    }

    public IEnumerable<T> GetNearby(Vector2 location)
    {
        var ret = Enumerable.Empty<T>();

        var coordinates = LocationToCoordinates(location);
        for (int offsetX = -1; offsetX <= 1; ++offsetX)
        {
            for (int offsetY = -1; offsetY <= 1; ++offsetY)
            {
                // The nine offset pairs cover the location's own cell and the cells around it.
                var offsetCoordinates = coordinates.ShiftX(offsetX).ShiftY(offsetY);

                HashSet<T> objects;
                if (_coordinatesToObjects.TryGetValue(offsetCoordinates, out objects))
                {
                    // Concat is lazy, so the result reads the current contents of each set when it
                    // is enumerated.
                    ret = ret.Concat(objects);
                }
            }
        }

        return ret;
    }

    public void Add(T obj, Vector2 location)
    {
        Remove(obj);

        var coordinates = LocationToCoordinates(location);

        HashSet<T> objects;
        if (!_coordinatesToObjects.TryGetValue(coordinates, out objects))
        {
            objects = new HashSet<T>();
            _coordinatesToObjects[coordinates] = objects;
        }

        objects.Add(obj);

        _objectToCoordinates[obj] = coordinates;
    }


    public void Remove(T obj)
    {
        Vector2 coordinates;
        if (_objectToCoordinates.TryGetValue(obj, out coordinates))
        {
            _objectToCoordinates.Remove(obj);
            // A cell's set stays in the dictionary even after it becomes empty.
            _coordinatesToObjects[coordinates].Remove(obj);
        }
    }

    private Vector2 LocationToCoordinates(Vector2 location)
    {
        // The int cast truncates toward zero. With gridSize (10,10), location (25,-3) maps to
        // (2,0), and x values from -9.9 to 9.9 all fall into column 0.
        return new Vector2((int)(location.x / _gridSize.x), (int)(location.y / _gridSize.y));
    }

    private Vector2 _gridSize;

    private Dictionary<Vector2, HashSet<T>> _coordinatesToObjects = new Dictionary<Vector2, HashSet<T>>();
    private Dictionary<T, Vector2> _objectToCoordinates = new Dictionary<T, Vector2>();
}
