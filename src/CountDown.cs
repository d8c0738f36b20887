/*
 * Shows one of four countdown objects at a time, hiding all of them first on start and again on
 * every setCount call.
 */
using UnityEngine;

public class CountDown : MonoBehaviour {
  [SerializeField] private GameObject _count_1;
  [SerializeField] private GameObject _count_2;
  [SerializeField] private GameObject _count_3;
  [SerializeField] private GameObject _count_go;

	// Use this for initialization
  void Start() {
    init();
  }

  private void init(){
    _count_1.SetActive(false);
    _count_2.SetActive(false);
    _count_3.SetActive(false);
    _count_go.SetActive(false);
  }
	
	// Update is called once per frame
  void Update() {
	
  }

  public void setCount(int pCount){
    init();
    // Counting runs backwards: 0 shows the three, 1 the two, 2 the one and 3 the go object; any
    // other value leaves all four hidden.
    switch(pCount){
    case 0:
      _count_3.SetActive(true); break;
    case 1:
      _count_2.SetActive(true); break;
    case 2:
      _count_1.SetActive(true); break;
    case 3:
      _count_go.SetActive(true); break;
    }
  }
}
