/*
 * Lays out a node map on a UI parent from an array of square records. Squares and connector lines
 * are pooled and reused between SetData calls. Each square's record gives its anchored position
 * and the ids it links to. The map creates one connector per listed link, stretched between the
 * two squares' rect transforms. Lookups find squares by unique id and connectors by either end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jallalio.UI
{
    public abstract class MapConnectorBase<E, D> : ConnectLine where E : MapSquareBase<D> where D : IMapSquareDTO
    {
        /// <summary>
        /// These ids let MapBase find a connector by its two squares without looking at their
        /// transforms.
        /// </summary>
        public int ConnectFromUniqueId;
        public int ConnectToUniqueId;
        public virtual void SetData(E from, E to)
        {
            // The line ends are given the squares' RectTransforms, so Rect must already be set,
            // which happens in MapSquareBase.Awake.
            From = from.Rect;
            To = to.Rect;
            ConnectFromUniqueId = from.UniqueId;
            ConnectToUniqueId = to.UniqueId;
        }
    }
    [RequireComponent(typeof(RectTransform))]
    public abstract class MapSquareBase<T> : MonoBehaviour where T : IMapSquareDTO
    {
        public RectTransform Rect { get; private set; }
        public int UniqueId => DTO.UniqueId;
        public T DTO { get; private set; }
        protected virtual void Awake()
        {
            // The rect is cached here. Subclasses that override Awake must call this base version
            // before SetData, or Rect is still null when SetData assigns the position.
            this.Rect = GetComponent<RectTransform>();
        }
       
        public virtual void SetData(T dto)
        {
            this.DTO = dto;
            // The position from the record is applied as an anchored position, relative to the
            // squares' shared parent.
            Rect.anchoredPosition = dto.Position;
        }
    }
    public abstract class MapBase<S,C, D> : MonoBehaviour where S : MapSquareBase<D> where C : MapConnectorBase<S, D> where D : IMapSquareDTO
    {
        /// <summary>
        /// These pooled lists only grow. When an input is smaller than a previous one, the extra
        /// entries are deactivated, not destroyed.
        /// </summary>
        private List<S> _squares = new List<S>();
        private List<C> _connectors = new List<C>();
        protected abstract Transform Parent { get; }
        public IReadOnlyList<S> Squares => _squares;
        public IReadOnlyList<C> Connectors => _connectors;
        public void SetData(D[] dtos)
        {
            // Everything is hidden first, and only entries used by this input are switched back
            // on.
            _squares.ForEach(s =>
            {
                s.gameObject.SetActive(false);

            });
            _connectors.ForEach(c =>
            {
                c.gameObject.SetActive(false);
            });

            for(int i=0;i<dtos.Length;i++)
            {
                var dto = dtos[i];
                // The pool grows by one each time the index passes its current size, so square i
                // always shows dtos[i].
                if (i >= _squares.Count())
                    _squares.Add(CreateSquare(Parent));
                var square=_squares[i];
                square.name = $"Square{dto.UniqueId}";
                square.gameObject.SetActive(true);
                square.SetData(dto);
            }

            // The index runs across all squares. For example, 1 linking to 2 and 3, and 2 linking
            // to 3, uses connectors 0, 1 and 2, named Connector1-2, Connector1-3 and Connector2-3.
            int connectorIndex = 0;
            // Only squares filled in this call are considered, because the pool may still hold
            // deactivated squares from an earlier, larger input.
            foreach(var from in Squares.Take(dtos.Length))
            {
                if (!from.DTO.ConnectTargetUniqueIds.Any())
                    continue;

                var fromId = from.UniqueId;
                foreach(var toId in from.DTO.ConnectTargetUniqueIds)
                {
                    if (connectorIndex >= _connectors.Count())
                        _connectors.Add(CreateConnector(Parent));
                    var connector = _connectors[connectorIndex];
                    // Moving the connector to the first sibling slot draws it before, and so
                    // underneath, the squares under the same parent.
                    connector.transform.SetSiblingIndex(0);
                    // Every target id must belong to a square in the current data, because the
                    // connector reads the target's Rect.
                    var to = GetSquare(toId);
                    connector.name = $"Connector{fromId}-{toId}";
                    connector.gameObject.SetActive(true);
                    connector.SetData(from, to);
                    connectorIndex++;
                }
            }
        }

        public S GetSquare(int uniqueId)
        {
            // This returns the first match or null, and it also searches squares deactivated by
            // SetData.
            return Squares.FirstOrDefault((e) => { return e.UniqueId == uniqueId; });
        }

        public bool IsConnected(int uniqueId_1, int uniqueId_2)
        {
            return GetConnector(uniqueId_1, uniqueId_2) != null;
        }

        public C GetConnector(int uniqueId_1, int uniqueId_2)
        {
            // The match ignores direction, so (1, 2) finds a connector stored as 2 to 1.
            return Connectors.FirstOrDefault((c) => { return (c.ConnectFromUniqueId == uniqueId_1 && c.ConnectToUniqueId == uniqueId_2) || (c.ConnectFromUniqueId == uniqueId_2 && c.ConnectToUniqueId == uniqueId_1); });
        }

        public abstract S CreateSquare(Transform parent);
        public abstract C CreateConnector(Transform parent);
        
    }
}
