/*
 * Generates a flat ring mesh for the attached MeshFilter: Start assigns a new mesh, and changing
 * Radius, Width or PointCount rebuilds its vertices, UVs and triangles. DrawWireCircle builds an
 * inner and an outer ring of points around the up axis, just above the origin, and joins
 * neighbouring points into quads.
 */
using System.Linq;
using UnityEngine;
[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class CircleMeshGenerator:MonoBehaviour,ICircleMeshGenerator,ITransform{
[SerializeField]float _radius=1;
[SerializeField]float _width=0.1f;
[Range(3,60)][SerializeField]uint _pointCount=60;
public float Radius{
get{
return _radius;}set{
// The rebuild is skipped when the value is effectively unchanged.
if(Mathf.Approximately(_radius,value)){
return;}
_radius=value;
UpdateCircle();}}
public float Width{
get{
return _width;}set{
if(Mathf.Approximately(_width,value)){
return;}
_width=value;
UpdateCircle();}}
public uint PointCount{
get{
return _pointCount;}set{
if(_pointCount==value){
return;}
_pointCount=value;
UpdateCircle();}}
MeshFilter MeshFilter{
get{
return this.RequireComponent<MeshFilter>();}}
void Start(){
MeshFilter.sharedMesh=new Mesh();
UpdateCircle();}
void OnDestroy(){
Destroy(MeshFilter.sharedMesh);}
void UpdateCircle(){
// Until Start assigns a mesh, there is nothing to rebuild.
if(MeshFilter.sharedMesh==null){
return;}
Vector3[] verts;
int[] tris;
CircleMeshGenerator.DrawWireCircle(new Vector3(0,0.1f,0),Vector3.up,Radius,Width,PointCount,out verts,out tris);
MeshFilter.sharedMesh.Clear();
MeshFilter.sharedMesh.vertices=verts;
// UVs give v 0 to the inner half and v 1 to the outer half, alternating u along each ring, with
// one UV per vertex.
int half=verts.Length/2;
MeshFilter.sharedMesh.uv=verts.Select((v,i)=>new Vector2(i%half%2,i<half?0:1)).ToArray();
MeshFilter.sharedMesh.triangles=tris;}
static void DrawWireCircle(Vector3 position,Vector3 normal,float radius,float wireWidth,uint pointCount,out Vector3[] verts,out int[] tris){
// With the normal pointing up the first cross product is zero, so the fallback gives -Z as the
// start direction.
Vector3 forward=Vector3.Cross(normal,Vector3.up);
if(forward.sqrMagnitude<0.001f){
forward=Vector3.Cross(normal,Vector3.right);}
Vector3[] pointsInner=CircleMeshGenerator.SetDiscSectionPoints(pointCount,position,normal,forward,radius-wireWidth/2);
Vector3[] pointsOuter=CircleMeshGenerator.SetDiscSectionPoints(pointCount,position,normal,forward,radius+wireWidth/2);
verts=new Vector3[pointCount*2];
System.Array.Copy(pointsInner,0,verts,0,pointCount);
System.Array.Copy(pointsOuter,0,verts,pointCount,pointCount);
tris=new int[pointCount*2*3];
int index=0;
// Each step emits two triangles covering the quad made by inner i, outer i, outer i+1 and inner
// i+1. The modulo closes the ring, so with 4 points the last step uses 3,7,4 and 3,4,0.
for(int i=0;i<pointCount;i++)
{
tris[index++]=(int)((i)%pointCount);
tris[index++]=(int)((i)%pointCount+pointCount);
tris[index++]=(int)((i+1)%pointCount+pointCount);
tris[index++]=(int)((i)%pointCount);
tris[index++]=(int)((i+1)%pointCount+pointCount);
tris[index++]=(int)((i+1)%pointCount);}}
static Vector3[] SetDiscSectionPoints(uint pointCount,Vector3 center,Vector3 normal,Vector3 from,float radius){
var retval=new Vector3[pointCount];
from=from.NormApprox_XZ();
var rot=Quaternion.AngleAxis(360f/retval.Length,normal);
var dir=from*radius;
for(int i=0;i<retval.Length;i++){
retval[i]=center+dir;
dir=rot*dir;}
return retval;
}}
