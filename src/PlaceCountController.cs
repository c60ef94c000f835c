/*
 * Keeps one page indicator element per page of games inside a UIGrid. SetGameCount turns a game
 * count into a page count, adds or destroys elements to match, and tweens the grid so the row is
 * centred. SetNewPage refreshes the count, moves the On highlight to the chosen element and
 * repositions the grid. Instance is set by Awake to the most recently awoken controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlaceCountController : BaseObject
{
    public static PlaceCountController Instance;

    public UIGrid Grid;

    public int CurrentPage = 0;

    public int GameCount;

    public int CurrentSize = 1;

    public Transform CenterPosition;
    public GameObject ListElementPrefab;

    public List<ListElement> Elements;

    public int _nameIndex = 1;
    public int _oldCurrentSize = 1;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shrinks the indicator row back to a single page.
    /// </summary>
    public static void Logout()
    {
        if (Instance != null) {
            Instance.SetGameCount( 1 );
        }
    }

    public void RepositGrid()
    {
        this.Grid.Reposition();
    }

    public void SetGameCount( int count )
    {
        // Zero games is treated as one, so at least one page always remains.
        if (count == 0) {
            count = 1;
        }
        this.GameCount = count;

        // Ceiling division: 9 games with 4 boxes per page give 2, and the remainder raises it to 3
        // pages.
        CurrentSize = this.GameCount / GameViewManager.Instance.BoxOnPage;
        if (this.GameCount % GameViewManager.Instance.BoxOnPage != 0) {
            CurrentSize++;
        }

        if (CurrentSize == _oldCurrentSize) {
            return;
        }

        if (CurrentSize < _oldCurrentSize) {
            // Elements are removed from the end. When the current page index equals the new count,
            // the last remaining element becomes current and is switched on.
            for (int i = 0; i < (_oldCurrentSize - CurrentSize); i++) {
                Destroy( this.Elements[ this.Elements.Count - 1].gameObject );
                this.Elements.RemoveAt( this.Elements.Count - 1 );

                this._nameIndex--;

                if (this.CurrentPage == this.Elements.Count) {
                    this.SetLastPagePage();
                }
            }
        }
        else {
            for (int i = 0; i < (CurrentSize - _oldCurrentSize); i++) {
                GameObject obj = Instantiate( this.ListElementPrefab ) as GameObject;
                // New elements are named by a running index that removals count back down.
                obj.name = (++this._nameIndex).ToString();

                obj.transform.parent = this.Grid.transform;

                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                this.Elements.Add( obj.GetComponent<ListElement>() );
            }

            this.RepositGrid();
        }

        float centrPos = this.CenterPosition.localPosition.x;
        // Centres the row. With 3 pages, cellWidth 40 and a centre x of 0, the target x is -(0 +
        // 60 - 20) = -40. A single page targets the negated centre x.
        float multCell = CurrentSize == 1 ? 0 : this.CurrentSize * this.Grid.cellWidth * 0.5f;
        float offset = CurrentSize == 1 ? 0 : this.Grid.cellWidth * 0.5f;

        TweenPosition.Begin( Grid.gameObject, 0.1f, new Vector3( -(centrPos + multCell - offset), 0, 0 ) );

        _oldCurrentSize = CurrentSize;
    }

    private void SetLastPagePage()
    {
        this.CurrentPage = this.Elements.Count - 1;
        this.Elements[this.Elements.Count - 1].On();
    }

    public void SetNewPage( int i )
    {
        SetGameCount( HandlerGames.GetGameCount() );
        this.Elements[this.CurrentPage].Off();

        this.CurrentPage = i;
        this.Elements[this.CurrentPage].On();

        this.RepositGrid();
    }
}
