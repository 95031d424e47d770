/*
 * On start, resets the fashion-show list, gives it five fixed shows with uppercase titles, and
 * shows it again. On destroy it clears asset bundles through AssetBundleManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Ralleno.Entities;

public class FashionShowController : Singleton<FashionShowController>
{
    public GameObject fashionShowList;

    public override void Awake()
    {
        base.Awake();
    }
    void Start()
    {
		Debug.LogWarning("Start in Fashion Show controller");
        // WillHide clears the list's cells before new data is assigned. SendMessage reaches
        // FashionShowList through the GameObject.
        fashionShowList.SendMessage("WillHide");
        fashionShowList.SetActive(false);

        FashionShowList fashionShowListObject = fashionShowList.GetComponent<FashionShowList>();
        // shows must be set before WillShow, because WillShow reads shows.Count to size the scroll
        // list.
        fashionShowListObject.shows = GetDummyFashionShows();

        fashionShowList.SetActive(true);
        fashionShowList.SendMessage("WillShow");
    }

    void Update()
    {

    }

	void OnDestroy()
	{
		Ralleno.Managers.AssetBundleManager.ForceClean();
	}

	/// <summary>
	/// Returns a new list on each call. Only Title is set on each FashionShow, so "Summer Style"
	/// becomes "SUMMER STYLE".
	/// </summary>
	List<FashionShow> GetDummyFashionShows()
	{
		List<FashionShow> dummyShowsList = new List<FashionShow>();		

		FashionShow s1 = new FashionShow();
		s1.Title = "Winter welcoming party".ToUpper();

		FashionShow s2 = new FashionShow();
		s2.Title = "I love balmain".ToUpper();

		FashionShow s3 = new FashionShow();
		s3.Title = "Casual Fashion".ToUpper();

		FashionShow s4 = new FashionShow();
		s4.Title = "Vibrant Lady".ToUpper();

		FashionShow s5 = new FashionShow();
		s5.Title = "Summer Style".ToUpper();

		dummyShowsList.Add(s1);
		dummyShowsList.Add(s2);
		dummyShowsList.Add(s3);
		dummyShowsList.Add(s4);
		dummyShowsList.Add(s5);

		return dummyShowsList;
	}
}
