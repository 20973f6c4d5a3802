/*
 * Builds and scrolls a strip of rows along z: road, earth, nehir (river) and railway prefabs,
 * filled with cars, trees and coins, or a train. Awake lays rows from z 0 until a z cursor reaches
 * 64, and Start gathers this object's children into a list ordered by z. Each frame, Update drops
 * the lowest row once it is more than 10 units behind the object named "Hero", and childekle
 * appends a new row flush against the last one. The shared fields yoltip1 and yoltip2 carry the
 * chosen kind and width from the picking step into instantiation and into the populate methods,
 * which parent their objects to yolclone, so a row is always created before it is filled.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class RoadCreate: MonoBehaviour
{
public Vector3 posfirst;
/// <summary>
/// Rows in ascending z; Update removes from the front and childekle appends at the back, so the
/// order stays sorted without re-sorting.
/// </summary>
private List<Transform> backgroundPart;
/// <summary>
/// Kind of the current row: 1 picks road prefabs, 2 earth, 3 nehir, 4 railway; it also decides
/// which populate method runs.
/// </summary>
private int yoltip1=1;
/// <summary>
/// Raw roll that is mapped onto yoltip1.
/// </summary>
private int yoltipa1=1;
public Transform earth1;
public Transform earth2;
public Transform earth3;
public Transform road1;
public Transform road2;
public Transform road3;
public Transform railway;
public Transform nehir1;
public Transform nehir2;
public Transform nehir3;
public Transform car1;
public Transform car2;
public Transform car3;
public Transform car4;
public Transform car5;
public Transform car6;
public Transform car7;
public Transform train;
public Transform tree1;
public Transform tree2;
public Transform tree3;
public Transform coin;
private Vector3 poshero;
private Transform yolclone;
private Transform carclone;
/// <summary>
/// Width or variant of the current row; it sets how many lanes the populate methods fill and, in
/// yolekle, how far the z cursor advances.
/// </summary>
private int yoltip2=1;
private float rndy1;
/// <summary>
/// Kind of the previous row; the picking loops repeat until the new kind differs, so consecutive
/// rows never share a kind.
/// </summary>
private int eskiyoltip1;
public const float GENERATED_ROAD_LENGTH = 64f;
/// <summary>
/// Used with the int Random.Range, whose upper bound is exclusive, so speeds come out as 3..6 and
/// per-lane car rolls as 4..8.
/// </summary>
public const int   MIN_SPEED             = 3;
public const int   MAX_SPEED             = 7;
public const int   MIN_CARS              = 4;
public const int   MAX_CARS              = 9;
public bool isLooping;
private int no;
/// <summary>
/// z cursor for yolekle; after each row it points past that row's far edge.
/// </summary>
private float posz;
private int status;
/// <summary>
/// Sorting by z lets Update treat the first entry as the row furthest behind.
/// </summary>
void Start ()
{isLooping = true;
if (isLooping) 
{
backgroundPart = new List<Transform>();
for (int i = 0; i < transform.childCount; i++) {
Transform child = transform.GetChild(i);
backgroundPart.Add(child);
}
backgroundPart = backgroundPart.OrderBy(t => t.position.z).ToList();
}
}
void Awake()
{
yolekle();
}
/// <summary>
/// Turns off Update's recycling first, then destroys every child of this object; restart turns the
/// loop back on.
/// </summary>
public void DestroyEnemy()
    {isLooping = false;
        foreach (Transform child in transform) {
            Destroy(child.gameObject); }
    }
/// <summary>
/// Resets picking state to its startup values, so the first row is again road1 at z 1: yoltip1 1
/// already differs from eskiyoltip1 0, so no roll happens. It then rebuilds rows up to z 64 and
/// re-collects the children by z before looping resumes.
/// </summary>
public void restart()
    {

        rndy1=0;
        eskiyoltip1=0;
        posz=0;
        no=0;
        yoltip1=1;
        yoltipa1=1;
        yoltip2=1;
        backgroundPart.Clear();
        yolekle();
        backgroundPart = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++) {
        Transform child = transform.GetChild(i);
        backgroundPart.Add(child);
        }
        backgroundPart = backgroundPart.OrderBy(t => t.position.z).ToList();
        isLooping = true;
    }
public void yolekle()
        {
// The cursor advances by the width before and after each row, which centres it: from posz 0, a
// width-2 row is placed at z 2 and posz becomes 4.
while (posz<GENERATED_ROAD_LENGTH)
{
// Rolls 1..8: 1–2 give road, 4–5 earth, 6 river, 8 railway. Rolls of 3 and 7 leave the kind
// unchanged, which repeats the loop unless the forcing below applies. After a river the kind is
// forced to earth, and after earth to road.
while (yoltip1==eskiyoltip1)
{
yoltipa1 = Random.Range(1,9);
yoltip2 = Random.Range(1,4);
if(yoltipa1>=1&&yoltipa1<3)
{
yoltip1=1;
}
if(yoltipa1>=4&&yoltipa1<6)
{
yoltip1=2;
}
if(yoltipa1>=6&&yoltipa1<7)
{
yoltip1=3;
}
if(yoltipa1>=8&&yoltipa1<9)
{
yoltip1=4;
}
if(eskiyoltip1==3)
{
yoltip1=2;
}
if(eskiyoltip1==2)
{
yoltip1=1;
}
}
// Width fixes: a road of 3 becomes 4 (road3, four lanes), a river is set to 1 here, and a railway
// is always 1.
if(yoltip1==1&&yoltip2==3)
{
yoltip2=4;
}
if(yoltip1==3&&yoltip2==3)
{
yoltip2=1;
}
if(yoltip1==3&&yoltip2==2)
{
yoltip2=1;
}
if(yoltip1==4)
{
yoltip2=1;
}
posz=posz+yoltip2;
Vector3 posyol = new Vector3(0,0,posz);
if(yoltip1==1)
{
if(yoltip2==1)
{
  yolclone = Instantiate(road1, posyol, Quaternion.identity);
 }
 if(yoltip2==2)
{
  yolclone = Instantiate(road2, posyol, Quaternion.identity);
 }
 if(yoltip2==4)
{
  yolclone = Instantiate(road3, posyol, Quaternion.identity);
 }
}
else if(yoltip1==2)
{
if(yoltip2==1)
{
    yolclone = Instantiate(earth1, posyol, Quaternion.identity);
}
if(yoltip2==2)
{
    yolclone = Instantiate(earth2, posyol, Quaternion.identity);
}
if(yoltip2==3)
{
    yolclone = Instantiate(earth3, posyol, Quaternion.identity);
}
}
if(yoltip1==3)
{
if(yoltip2==1)
{
    yolclone = Instantiate(nehir1, posyol, Quaternion.identity);
}
if(yoltip2==2)
{
    yolclone = Instantiate(nehir2, posyol, Quaternion.identity);
}
if(yoltip2==3)
{
    yolclone = Instantiate(nehir3, posyol, Quaternion.identity);
}
}
else if(yoltip1==4)
{
    yolclone = Instantiate(railway, posyol, Quaternion.identity);
    yoltip2=1;
}

// Each row is parented to the object named "Yer", which is looked up by name for every row.
yolclone.transform.parent = GameObject.Find("Yer").transform;
posz=posz+yoltip2;
eskiyoltip1= yoltip1;
// The populate methods attach their objects to yolclone, so they must run after it is set.
if(yoltip1==1)
{
    populateyolcar(); 
}
if(yoltip1==2)
{
    populateyoltree();
}
if(yoltip1==4)
{
    populateyoltrain();
}

}
}
/// <summary>
/// Recycles at most one row per frame: the lowest row is removed from the list and sent
/// destroychild, and a new row is appended.
/// </summary>
void Update () {
if(isLooping)
{
Transform firstChild = backgroundPart.First();
if (firstChild != null)
{
if (firstChild.position.z  < GameObject.Find("Hero").transform.position.z-10)
{
backgroundPart.Remove(firstChild);
firstChild.SendMessage("destroychild", SendMessageOptions.DontRequireReceiver);
childekle();
}
}
}
}
/// <summary>
/// Same picking as yolekle but with rolls 1..7: 1–3 give road, 4–5 earth, 6–7 river. A roll of 6
/// matches both the earth and the river test, and the later test wins.
/// </summary>
void childekle()
{
while (yoltip1==eskiyoltip1)
{
    yoltipa1 = Random.Range(1,8);
    yoltip2 = Random.Range(1,4);
if(yoltipa1>=1&&yoltipa1<=3)
{
yoltip1=1;
}
if(yoltipa1>=4&&yoltipa1<=6)
{
yoltip1=2;
}
if(yoltipa1>=6&&yoltipa1<=7)
{
yoltip1=3;
}
if(eskiyoltip1==3)
{
yoltip1=2;
}
if(eskiyoltip1==2)
{
yoltip1=1;
}
}

if(yoltip1==1&&yoltip2==3)
{
yoltip2=4;
}
if(yoltip1==3&&yoltip2==3)
{
yoltip2=1;
}
if(yoltip1==3&&yoltip2==2)
{
yoltip2=1;
}
// The spawn position is temporary; the row is moved once its collider size is known.
Vector3 posyol = posfirst;
if(yoltip1==1)
{
if(yoltip2==1)
{
  yolclone = Instantiate(road1, posyol, Quaternion.identity);
 }
 if(yoltip2==2)
{
  yolclone = Instantiate(road2, posyol, Quaternion.identity);
 }
 if(yoltip2==4)
{
  yolclone = Instantiate(road3, posyol, Quaternion.identity);
 }
}
else if(yoltip1==2)
{
if(yoltip2==1)
{
    yolclone = Instantiate(earth1, posyol, Quaternion.identity);
}
if(yoltip2==2)
{
    yolclone = Instantiate(earth2, posyol, Quaternion.identity);
}
if(yoltip2==3)
{
    yolclone = Instantiate(earth3, posyol, Quaternion.identity);
}
}
else if(yoltip1==3)
{
if(yoltip2==1)
{
    yolclone = Instantiate(nehir1, posyol, Quaternion.identity);
}
if(yoltip2==2)
{
    yolclone = Instantiate(nehir2, posyol, Quaternion.identity);
}
if(yoltip2==3)
{
    yolclone = Instantiate(nehir3, posyol, Quaternion.identity);
}
}
if(yoltip1==4)
{
    yolclone = Instantiate(railway, posyol, Quaternion.identity);
    yoltip2=1;
}
Transform lastChild = backgroundPart.LastOrDefault();
Vector3 posLast = lastChild.transform.position;
// Row depth along z comes from the colliders, so every row prefab needs a Collider.
Vector3 boundsSizeLast = lastChild.GetComponent<Collider>().bounds.max - lastChild.GetComponent<Collider>().bounds.min;
yolclone.transform.parent = GameObject.Find("Yer").transform;
Vector3 boundsSizeYolclone = yolclone.GetComponent<Collider>().bounds.max - yolclone.GetComponent<Collider>().bounds.min;

// Places the new row flush behind the last one: a last row at z 20 with depth 2 and a new depth of
// 4 gives 20 + 1 + 2 = 23.
yolclone.transform.position = new Vector3(posLast.x, posLast.y, posLast.z + (boundsSizeLast.z/2)+(boundsSizeYolclone.z/2));
backgroundPart.Add(yolclone);
eskiyoltip1= yoltip1;

if(yoltip1==1)
{
    populateyolcar(); 
}
if(yoltip1==2)
{
    populateyoltree();
}
if(yoltip1==4)
{
    populateyoltrain();
}
}
/// <summary>
/// Lanes follow the width: 1 gives local z 0; 2 gives -1 and 1; 4 gives -3, -1, 1 and 3. Each lane
/// rolls a in 4..8 and places a-1 cars with one shared direction and speed. Narrower roads get
/// faster cars: +3 for one lane, +2 for two.
/// </summary>
void populateyolcar()
{int a=1; int car=1; int yon=1;
int carsay=1;
float aral=0;
float z = -60;
int p = 0;
int r = 0;

if (yoltip2==1)
{
        p = 0;
        r = 1;
}
if (yoltip2==2)
{
        p = -1;
        r = 2; 
}
if (yoltip2==4)
{
        p = -3;
        r = 4;
}

int i =p;
for(int option = 1; option <= r; option++)
        {
z = -60;
a= Random.Range (MIN_CARS, MAX_CARS);
carsay=a;
yon =Random.Range(1, 3);
// Integer division: a of 4 gives 60/4+3 = 18, so each step is 22..27 and the first car sits at
// -38..-33.
aral = 60 / a + 3;
float carhiz = Random.Range (MIN_SPEED, MAX_SPEED);
if (yoltip2==1)
{
        carhiz=carhiz+3;
}
if (yoltip2==2)
{
        carhiz=carhiz+2;
}
for(int carsayac = 1; carsayac < carsay; carsayac++)
{
z=z+aral+Random.Range(0,6)+4;
car= Random.Range(1, 8);

Vector3 pos = new Vector3(0,0,0);
if(car==1)
{
    carclone = Instantiate(car1, pos, Quaternion.identity);
}
if(car==2)
{
    carclone = Instantiate(car2, pos, Quaternion.identity);
}
if(car==3)
{
    carclone = Instantiate(car3, pos, Quaternion.identity);
}
if(car==4)
{
    carclone = Instantiate(car4, pos, Quaternion.identity);
}
if(car==5)
{
    carclone = Instantiate(car5, pos, Quaternion.identity);
}
if(car==6)
{
    carclone = Instantiate(car6, pos, Quaternion.identity);
}
if(car==7)
{
    carclone = Instantiate(car7, pos, Quaternion.identity);
}
carclone.transform.parent = yolclone.transform;
// Direction 2 sets yon to 1 and mirrors the model's x scale.
if (yon ==1) {
carclone.transform.GetComponent<CarScript>().yon = -1;
}
if (yon ==2) {
carclone.transform.GetComponent<CarScript>().yon = 1;
carclone.transform.localScale = new Vector3(carclone.transform.localScale.x * -1,carclone.transform.localScale.y,carclone.transform.localScale.z);
}
carclone.transform.GetComponent<CarScript>().speed = carhiz;
carclone.transform.localPosition = new Vector3(z, 0, i);
}i = i + 2;
}
}
/// <summary>
/// Lanes by width: 1 gives 0; 2 gives -1 and 1; 3 gives -2, 0 and 2. Along each lane, k starts at
/// -18 and grows by 5..14 before each placement while it is below 12, so the last object can sit as
/// far out as 25.
/// </summary>
void populateyoltree()
{int a=1; int tree=1;
int p = 0;
int r = 0;

if (yoltip2==1)
{
        p = 0;
        r = 1;
}
if (yoltip2==2)
{
        p = -1;
        r = 2;
}
if (yoltip2==3)
{
        p = -2;
        r = 3;
}

int i =p;

for(int option = 1; option <= r; option++)
        {
a=Random.Range(5,15);
for(int k =-18; k < 12; ){
a=Random.Range(5,15);
k+=a;
// Rolls 1..10: 1–9 split evenly among the three trees, and 10 places a coin whose x is bumped to
// an even value.
tree= Random.Range(1, 11);
Vector3 pos = new Vector3(0,0,0);
Vector3 posar = new Vector3(1,0,0);
if(tree>=1&&tree<4)
{
    carclone = Instantiate(tree1, pos, Quaternion.identity);
}
if(tree>=4&&tree<7)
{
    carclone = Instantiate(tree2, pos, Quaternion.identity);
}
if(tree>=7&&tree<10)
{
    carclone = Instantiate(tree3, pos, Quaternion.identity);
}
if(tree==10)
{
    carclone = Instantiate(coin, posar, Quaternion.identity);
    if(k%2!=0)k++;
}
carclone.transform.parent = yolclone.transform;
carclone.transform.localPosition = new Vector3(k, 0, i);
}i = i + 2;
}
}
/// <summary>
/// Puts one train on the railway at local x -135..-91 with a random direction. Assigning
/// TrainScript.speed changes the single static speed used by every train.
/// </summary>
void populateyoltrain()
{int a=1;
float x = Random.Range (-135, -90);
a=Random.Range(1,3);
float trainhiz = 30;
Vector3 pos = new Vector3(0,0,0);
carclone = Instantiate(train, pos, Quaternion.identity);
carclone.transform.parent = yolclone.transform;
if (a==1) {
carclone.transform.GetComponent<TrainScript>().yon = -1;
}
if (a==2) {
carclone.transform.GetComponent<TrainScript>().yon = 1;
carclone.transform.localScale = new Vector3(carclone.transform.localScale.x * -1,carclone.transform.localScale.y,carclone.transform.localScale.z);
}
TrainScript.speed = trainhiz;
carclone.transform.localPosition = new Vector3(x, 0, 0);
}
}
