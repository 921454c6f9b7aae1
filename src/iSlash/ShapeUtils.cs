/*
 * Polygon helpers for slicing, where a shape is a closed ring of ShapePoint whose last point joins
 * back to the first. GetIntersections collects a segment's crossings with the ring, ordered by
 * distance from the segment's start. CanPolySlice splits the ring between two crossings into a
 * kept polygon and a removed polygon. The other helpers test for any crossing, ask a view's mesh
 * creator whether a cut is allowed, and check that a polygon has nonzero width and height. Static
 * scratch lists are reused, so calls share that state.
 */
using System.Collections.Generic;
using FlyMyCppForUnity;
using static BralaVik.Logic;
using UnityEngine;

namespace iSlash
{
    public class ShapeUtils
    {		
        /// <summary>
        /// Squared distances kept in step with the intersection list being filled, used as sort
        /// keys for insertion.
        /// </summary>
        protected static List<float> _tmpDistances = new List<float>(50);
		protected static List<ShapePoint> tempSliceList = new List<ShapePoint>(50);
		protected static List<ShapePoint> tempSliceList2 = new List<ShapePoint>(50);

		public static void Init(){
		}
		
        public static void GetIntersections(ShapePoint[] shapes, Vector2 startPoint, Vector2 endPoint, ref List<IntersectionPoint> intersectionList)
        {
			int len = shapes.Length;
            IntersectionPoint intsectPoint ;
			float distance = 0;
			int index = 0;
			for(int i=0; i<len; i++){
				ShapePoint pa = shapes[i];
				ShapePoint pb = shapes[(i+1)%len];
                if(SlashMath.SegmentsIntersection(startPoint, endPoint, pa, pb, out intsectPoint, 0.1f))
                {
					// Squared distance gives the same order as distance, without a square root.
					distance = SlashMath.DistanceSquared(startPoint.x, startPoint.y, intsectPoint.x, intsectPoint.y);
					// Finds the first slot whose stored distance is not smaller; inserting into
					// both lists there keeps them nearest-first, e.g. stored 4 and 9 with a new 6
					// become 4, 6, 9.
					for(index = 0; index < intersectionList.Count && distance > _tmpDistances[index]; index++);
					_tmpDistances.Insert(index, distance);
					intersectionList.Insert(index, intsectPoint);
				}
            }
			if(index > 0){
				_tmpDistances.Clear();
			}
		}
		
		/// <summary>
		/// Returns at the first crossed edge, for callers that need only a yes or no.
		/// </summary>
		public static bool IsIntersected(ShapePoint[] shapes, Vector2 startPoint, Vector2 endPoint)
		{
			int len = shapes.Length;
			for(int i=0; i<len; i++)
			{
				ShapePoint pa = shapes[i];
				ShapePoint pb = shapes[(i+1)%len];
				IntersectionPoint intsectPoint;
				if (SlashMath.SegmentsIntersection(startPoint, endPoint, pa, pb, out intsectPoint, 0.1f))
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Matches a vertex by exact float equality against either the crossing's o-coordinates or
		/// its own coordinates; returns the first match, else -1.
		/// </summary>
		private static int GetvertexIndex(ShapePoint[] shapes, IntersectionPoint intersectionPoint){
			for(int i=0; i<shapes.Length; i++){
				ShapePoint sp = shapes[i];
				if( sp.x == intersectionPoint.ox && sp.y == intersectionPoint.oy)
				{
					return i;
				}
				if( sp.x == intersectionPoint.x && sp.y == intersectionPoint.y )
				{
					return i;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// Both crossings must coincide with existing vertices, otherwise false; the lower index is
		/// taken as first. With 6 vertices, first at 1 and second at 4, remain is v0,v1,F,S,v5 (the
		/// jump skips v4) and remove is F,v2,v3,v4,S.
		/// </summary>
		public static bool CanPolySlice(IntersectionPoint startPoint, IntersectionPoint endPoint, ShapePoint[] shapes, out ShapePoint[] remainShapes, out ShapePoint[] removeShapes, out bool anticlockFlag){
			removeShapes = null;
			remainShapes = null;
			anticlockFlag = false;
			startPoint.index = GetvertexIndex(shapes, startPoint);
			endPoint.index = GetvertexIndex(shapes, endPoint);
			if( startPoint.index == -1 || endPoint.index == -1){
				return false;
			}
			tempSliceList.Clear();
			tempSliceList2.Clear();
			
			// anticlockFlag is true when the start crossing has the lower vertex index.
			anticlockFlag = startPoint.index < endPoint.index;
			
			IntersectionPoint firstPoint;
			IntersectionPoint secondPoint;

			if(anticlockFlag){
				firstPoint = startPoint;
				secondPoint = endPoint;
			}else{
				firstPoint = endPoint;
				secondPoint = startPoint;
			}
			
			int cutFirstPoint = shapes[firstPoint.index].cut;
			int cutSecondPoint = shapes[secondPoint.index].cut;
			// A cut value of 1 or 2 makes a crossing point get 2 in both outputs. Otherwise first
			// gets 1 in remain and -1 in remove, and second gets -1 in remain and 1 in remove.
			bool isFirstPointCutted = (cutFirstPoint == 1 || cutFirstPoint == 2);
			bool isSecondPointCutted = (cutSecondPoint == 1 ||  cutSecondPoint == 2);
			
			int index = 0;
			ShapePoint sp;
			for( int i = 0; i < shapes.Length; i++)
			{
				sp = shapes[i];
				// Points are renumbered from 0 along each new list.
				sp.index = index++;
				tempSliceList.Add(sp);
				if( firstPoint.index == i )
				{
					tempSliceList.Add(new ShapePoint(firstPoint.x, firstPoint.y, ShapePointType.Normal, index++, isFirstPointCutted ? 2 : 1));
					tempSliceList.Add(new ShapePoint(secondPoint.x, secondPoint.y, ShapePointType.Normal, index++, isSecondPointCutted ? 2 : -1));
					i = secondPoint.index;
				}
			}
			
			index = 0;

			tempSliceList2.Add(new ShapePoint(firstPoint.x, firstPoint.y, ShapePointType.Normal, index++, isFirstPointCutted ? 2 : -1));
			for( int i = firstPoint.index + 1; i < shapes.Length; i++)
			{
				sp = shapes[i];
				sp.index = index++;
				tempSliceList2.Add(sp);
				
				if( secondPoint.index == i )
				{
					tempSliceList2.Add(new ShapePoint(secondPoint.x, secondPoint.y, ShapePointType.Normal, index++, isSecondPointCutted ? 2 : 1));
					break;
				}
			}
			// ToArray copies the scratch lists, so the results survive later calls that clear
			// them.
			remainShapes = tempSliceList.ToArray();
			removeShapes = tempSliceList2.ToArray();

			return true;
		}

		public static bool DoesAllowCut(GameEntity main, Vector3 cutPointOne, Vector3 cutPointTwo, bool usingFirstShape, bool firstShapeIsToTheRightOfCut)
		{
			// The first destroyed-listener is treated as the main shape's view; a null view allows
			// the cut, otherwise its mesh creator decides.
			var view = (GameEntityView)main.gameDestroyedListener.value[0];
            if(view == null)
            {
                return true;
            }
			return view.ShapeComponent.MeshCreator.DoesAllowCut(cutPointOne, cutPointTwo, usingFirstShape, firstShapeIsToTheRightOfCut);
		}

		public static bool DoesObstacleAllowCut(GameEntity obstacle, Vector3 cutPointOne, Vector3 cutPointTwo, bool usingFirstShape, bool firstShapeIsToTheRightOfCut)
		{
			// The as-cast means a listener of another type, or a view without ShapeComponent,
			// allows the cut.
			var view = obstacle.gameDestroyedListener.value[0] as ObstacleEntityView;
            if(view == null || view.ShapeComponent == null)
            {
                return true;
            }
			return view.ShapeComponent.MeshCreator.DoesAllowCut(cutPointOne, cutPointTwo, usingFirstShape, firstShapeIsToTheRightOfCut);
		}

		public static bool IsValidPolygon(ShapePoint[] shapePoint)
		{
			// Bounds that collapse on either axis, as with collinear points, make the polygon
			// invalid.
			var rect = SlashMath.GetBound(shapePoint);
			if (rect.width > 0 && rect.height > 0)
			{
				return true;
			}
			return false;
		}
    }
}
