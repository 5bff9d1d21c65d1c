using UnityEngine;
using System.Collections.Generic;

namespace GPool {
[System.Serializable] //이 속성을 붙이면 Unity 에디터 Inspector에서 보여집니다
public class GPPrefabInfo
{  
    [HideInInspector]
    public string name;                                 //가독성을 높이기 위함

    public GameObject prefab;                           //원본 프리팹
    public int defaultCreateCount = 1;                  //최초 생성 갯수

    /// <summary>
    /// The name embeds the configured count, for example prefab "Bullet" with count 3 gives "Bullet
    /// (3)". This name is both the collection key and the saved-count key.
    /// </summary>
    public GPPrefabInfo(GameObject go) {
        prefab = go;
        name = prefab.name + " (" + defaultCreateCount + ")";
    }
}

//GPPrefabInfo를 폴더화 하기 위해 중간 구조체를 구성한다.
//이렇게 하면 Unity에서 수정할때 더 편리합니다.
[System.Serializable]
public class PoolFolder {
    [HideInInspector]
    public string name;                                 //가독성을 높이기 위함

    public Object folder;                               //이 폴더에 넣을 게임오브젝트 폴더
    public GPPrefabInfo[] prefabInfos;                  //이 폴더에 넣을 GPPrefabInfo 배열
}

public class GPoolManager : MonoSingleton<GPoolManager>
{
    [System.Serializable]
    public class GPCollection
    {
        public Transform parent;
        public GPPrefabInfo info;
        public List<GPGameObject> objectList = new List<GPGameObject>();

        public GPCollection(GPPrefabInfo _info) 
        {      
            this.info = _info;
            var pObj = new GameObject(info.name + "s");

            Transform parent = pObj.transform;
            parent.parent = GPoolManager.i.transform; //싱글톤을 활용하여 부모를 지정함
            this.parent = parent; //멤버변수에 저장

            //CPU 처리에 따른 프레임이 감소될수 있지만, 최초 생성 갯수 만큼 미리 만들어논다
            info.defaultCreateCount = Mathf.Max(PlayerPrefs.GetInt(info.name, 0), info.defaultCreateCount);
            // Pre-creates the larger of the saved count and the configured count, so saved 7 with
            // configured 3 gives 7 inactive objects.
            for (int k = 0; k < info.defaultCreateCount; k++)
            {
                RegistAfterCreateObject(false, Vector3.zero);
            }
        }

        //오브젝트 풀링 방식으로 객체 생성
        public GPGameObject RegistAfterCreateObject(bool isActive, Vector3 pos)
        {
            GameObject go = Instantiate(info.prefab) as GameObject;
            // Clones take the key name so that UnUseObject can find their collection from
            // gameObject.name alone.
            go.name = info.name; //(Clone) 이라는 단어가 붙어 있으므로 없앤다
            go.transform.parent = this.parent; //부모를 지정해 준다
            go.transform.position = pos; //오브젝트 위치를 정해 준다

            //활성화 or 비활성화 결정
            go.SetActive(isActive); //true 이면 켜놓고, false 이면 꺼놓는다.

            //최초 생성된 객체를 리스트 변수에 추가한다
            GPGameObject gpgo = go.AddComponent<GPGameObject>();
            gpgo.particle = gpgo.gameObject.GetComponent<ParticleSystem>();
            objectList.Add(gpgo);

            return gpgo;
        }

        //오브젝트 풀링에서 비활성화된 오브젝트 1개를 반환한다
        public GPGameObject GetObject(Vector3 pos) {
            // Reuses the first inactive object in list order. Only when all are active does the
            // pool grow by one.
            for (int i = 0; i < objectList.Count; i++) {
                GameObject objSelect = objectList[i].gameObject;
                if (!objSelect.activeSelf) { //비활성화된 오브젝트를 찾는다
                    objSelect.SetActive(true);
                    objSelect.transform.position = pos;
                    return objectList[i];
                }
            }
            // Saves the grown size, so the next session pre-creates this many. Because the key
            // includes the configured count, changing that count starts a separate saved value.
            PlayerPrefs.SetInt(info.name, objectList.Count + 1);
            return RegistAfterCreateObject(true, pos);
        }

        public int UsedCount(bool used) {
            int cnt = 0;
            for (int i = 0; i < objectList.Count; i++) {
                // With used true this counts active objects, and with false it counts idle ones.
                if (objectList[i].gameObject.activeSelf == used) cnt++;
            }
            return cnt;
        }
    }

    public PoolFolder[] folders;  //탐색기 처럼 개념을 정리할 수 있다.
    private bool isInit = false;
    
    public Dictionary<string, GPCollection> collections = new Dictionary<string, GPCollection>();
    //Key: "prefab.name + (defaultCreateCount)"

    public string enumPath = "Assets/GPoolEnums"; //Enum 스크립트 소스 저장될 경로
    public string cShapFileName = "GPoolManagerE"; //생성될 소스 이름

    public GPoolManager() {
    }
    
    /// <summary>
    /// An unknown key throws KeyNotFoundException. The count is saved before the object is created.
    /// </summary>
    public void CreateObject(string key) {      
        //멀티 자료구조에서 key 값으로 색인 검색
        PlayerPrefs.SetInt(collections[key].info.name, collections[key].objectList.Count + 1);
        collections[key].RegistAfterCreateObject(true, Vector3.zero);
    }	

    /// <summary>
    /// Until this runs, UseObject returns null for every key.
    /// </summary>
    void Awake() {          
        CreateCollection();
        isInit = true;
    }
    public void RenamePrefabInfos() {
        for (int i = 0; i < folders.Length; i++) {
            for (int j = 0; j < folders[i].prefabInfos.Length; j++) {
                folders[i].prefabInfos[j].name = folders[i].prefabInfos[j].prefab.name + " (" + folders[i].prefabInfos[j].defaultCreateCount + ")";
            }
        }
    }
    public void LoadObjectCount() {
        for (int i = 0; i < folders.Length; i++) {
            for (int j = 0; j < folders[i].prefabInfos.Length; j++) {
                // Prefabs with no saved value fall back to 1.
                folders[i].prefabInfos[j].defaultCreateCount = PlayerPrefs.GetInt(folders[i].prefabInfos[j].name, 1);
            }
        }
    }
    public void SaveObjectCount() {
        for (int i = 0; i < folders.Length; i++) {
            for (int j = 0; j < folders[i].prefabInfos.Length; j++) {
                PlayerPrefs.SetInt(folders[i].prefabInfos[j].name, folders[i].prefabInfos[j].defaultCreateCount);
            }
        }
    }
    /// <summary>
    /// Add throws ArgumentException when two prefab infos produce the same name, for example the
    /// same prefab with the same count.
    /// </summary>
    public void CreateCollection() {
        //일단 초기화 하는 의도
        collections.Clear();

        for (int i = 0; i < folders.Length; i++) {
            foreach (GPPrefabInfo pool in folders[i].prefabInfos) {
                GPCollection newList = new GPCollection(pool);
                collections.Add(pool.name, newList);
            }
        }
    }

    public int UsedCount(string key, bool used) {
        return collections[key].UsedCount(used);
    }
    public int ObjectCount(string key) {
        return collections[key].objectList.Count;
    }

    public bool CheckKey(string key) {
        if (!collections.ContainsKey(key)) {
            print("Error : Pool Object Name : " + key);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns null before Awake or for an unknown key, so callers must check the result.
    /// </summary>
    public GPGameObject UseObject(string key, Vector3 pos) {
        //아직 초기화 중일 때  GPoolManager.cs는 NULL 값을 리턴한다
        if (isInit == false) return null; 
        if (!CheckKey(key)) return null;

        return collections[key].GetObject(pos);
    }

    /// <summary>
    /// An object whose name no longer matches a key is left active. Reparenting brings back objects
    /// that callers had moved elsewhere.
    /// </summary>
    public void UnUseObject(GameObject doomedObject) {	    
        if (collections.ContainsKey(doomedObject.name)) {
            doomedObject.transform.parent = collections[doomedObject.name].parent; 
            //멀티 자료구조에서 key 값으로 색인 검색

            doomedObject.SetActive(false);  
        }
    }    

    public void AllUnUseObject() {
        for (int i = 0; i < folders.Length; i++) {
            foreach (GPPrefabInfo pool in folders[i].prefabInfos) {
                GPCollection list = collections[pool.name];
                foreach (GPGameObject data in list.objectList) {
                    data.gameObject.SetActive(false);   
                }
            }
        }
    }   
}

}
