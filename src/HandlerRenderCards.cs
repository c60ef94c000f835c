/*
 * Queues card-render jobs and runs at most one every FrequencyCreationRender frames through a
 * single RenderCamera. The Deck's CreateDeck callback only raises a flag. The next Update resets
 * every deck card, destroys the temporary backs and switches dispatching on. Each job shows the
 * local participant's cards in ZoneForRender placeholders and renders them into that table's
 * texture. CleanRenderTextures releases the registered textures and gives the registered mesh
 * renderers the transparent texture. RenderCards depends on the static Instance set in Awake and
 * does nothing before then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class HandlerRenderCards : BaseObject
{
    public static HandlerRenderCards instance;
    /// <summary>
    /// Set in Awake; RenderCards and the queued jobs reach the handler only through this field.
    /// </summary>
    public static HandlerRenderCards Instance;
    public PlayingCardSetup Deck;
    /// <summary>
    /// Update calls between dispatches: with 15, a job that runs sets the counter to 0, it then
    /// counts up to 15, and the next job runs 15 frames later; 0 or less dispatches every frame.
    /// </summary>
    public int FrequencyCreationRender = 15;
    public Camera RenderCamera;

    public CardsZoneLayout ZoneForRender;

    public List<GameTableState> renderTextures = new List<GameTableState>();
    public List<MeshRenderer> meshRenders = new List<MeshRenderer>();

    private bool _enableRender;
    /// <summary>
    /// Jobs run oldest first, one per dispatch.
    /// </summary>
    private List<Action> _fifo;
    private int _currentFrame;
    public Texture transparent;

    private void Awake() {
        Instance = this;
        _fifo = new List<Action>();
        // The deck callback only sets a flag, so the reset work happens inside Update.
        Deck.CreateDeck = () => { CardCreateNow = true; };
        instance = this;
    }


    /// <summary>
    /// Registered textures are cleared later by CleanRenderTextures.
    /// </summary>
    public void AddRT(GameTableState rt) 
    {
        if (renderTextures != null)
        {
            this.renderTextures.Add(rt);
        }
        else
        {
            Debug.LogError("renderTextures == null");
        }
    }
    public void AddMR(MeshRenderer mr)
    {
        if (meshRenders != null)
        {
            this.meshRenders.Add(mr);
        }
        else
        {
            Debug.LogError("meshRenders == null");
        }
    }

    public void CleanRenderTextures()
    {
        Debug.Log("OnDestoy.CleanRenderTextures");
        // The camera target is detached before the textures are cleared, so the camera keeps no
        // reference to any of them.
        Instance.RenderCamera.targetTexture = null;
        for (int i = 0; i < renderTextures.Count; i++)
        {

            // Null entries, including destroyed Unity objects, are skipped and not treated as
            // errors.
            if (renderTextures[i] == null)
            {
                Debug.Log("OnDestoy.RenterTexture == null");
                continue;
            }
            renderTextures[i].ClearTexture(this);
        }
        renderTextures.Clear();

        for (int i = 0; i < meshRenders.Count; i++)
        {
            if (meshRenders[i] == null)
            {
                Debug.Log("OnDestoy.meshRender == null");
                continue;
            }
            if (meshRenders[i].material != null)
            {
                meshRenders[i].material.mainTexture = transparent;
            }
        }
        meshRenders.Clear();
    }

    private bool CardCreateNow;
    private void Update()
    {
        try
        {

            if (Deck != null && CardCreateNow)
            {
                CardCreateNow = false;
                // The lambda always returns true, so All never stops early and visits every card.
                Deck.cards.All(c =>
                {
                    c.trans.localEulerAngles = Vector3.zero;
                    c.cardRender.ResetRenderState();
                    return true;
                });

                Deck.temporaryBacks.All(c =>
                {
                    Destroy(c.gameObject);
                    return true;
                });
                // The list is emptied after the objects are destroyed, so it holds no destroyed
                // references.
                Deck.temporaryBacks.Clear();

                // Nothing in this class sets this back to false, so dispatching continues from
                // then on.
                _enableRender = true;
            }
            if (_enableRender && FrequencyCreationRender <= _currentFrame)
            {
                _currentFrame = 0;
                // Every deck card is hidden before each dispatch, so a render shows only the cards
                // its job activates.
                Deck.cards.All(c =>
                                   {
                                       c.gameObject.SetActive(false);
                                       return true;
                                   });
                Instance.RenderCamera.targetTexture = null;
                // The camera stays enabled only while a job exists and is disabled when the queue
                // is empty.
                if (_fifo.Count != 0)
                {
                    RenderCamera.enabled = true;
                    var job = _fifo[0];
                    // The job leaves the queue before it is invoked, so a job that throws is not
                    // run again.
                    _fifo.RemoveAt(0);
                    job.Invoke();
                }
                else
                    RenderCamera.enabled = false;
            }

            _currentFrame++;

        }
        catch (Exception e)
        {
            // Only the stack trace is logged, and Update runs again on the next frame.
            Debug.LogError(e.StackTrace);
        }
    }

    /// <summary>
    /// Adds a job and returns at once; the closure reads pokerGame's state when the job runs, not
    /// when it is queued.
    /// </summary>
    public static void RenderCards(PokerGame pokerGame)
    {
        if (Instance == null || pokerGame == null)
        {
            return;
        }

        Instance._fifo.Add(() =>
        {
            Instance.RenderCamera.targetTexture = null;

            // Without a table texture the target stays null.
            if (pokerGame.TableAce.TextureRenders != null)
            {
                Instance.RenderCamera.targetTexture = pokerGame.TableAce.TextureRenders;
            }

            var me = pokerGame.Participants.FirstOrDefault(p => p.ItIsMe);

            if (me == null)
            {
                Debug.LogError(pokerGame.RoomName + " - RenderCards owner of devices don`t finde");
                // Returning here skips the render and leaves the table flags unchanged.
                return;
            }
            
            if (me.Cards.Cards() == null)
            {
                return;
            }

            for (var i = 0; i < me.Cards.Cards().Count; i++)
            {
                // The zone is picked as 2 minus Hand, so Hand 0 uses Zones[2] and Hand 2 uses
                // Zones[0]; Index then selects the placeholder.
                var CurPlaceholder = Instance.ZoneForRender.Zones[2 - me.Cards.Cards()[i].Hand].Placeholders[me.Cards.Cards()[i].Index];
                
                // The matching deck card is found with Compare; if none matches, only a log entry
                // is written.
                var c = Instance.Deck.cards.FirstOrDefault(card1 => card1.Compare(me.Cards.Cards()[i]));
                if (c != null)
                {
                    c.gameObject.SetActive(true);
                    HelpFunc.SetCardInPlaceholder(CurPlaceholder, c, null);
                    // After placement, the local position is set to z -1 at unit scale.
                    c.transform.localPosition = new Vector3(0, 0, -1);
                    c.transform.localScale = Vector3.one;
                }
                else
                {
                    Debug.LogError("CARD IS NULL\n" +
                                               "suit " + me.Cards.Cards()[i].Suit +
                                               "val " + me.Cards.Cards()[i].Rank +
                                               "hand " + me.Cards.Cards()[i].Hand +
                                               "index " + me.Cards.Cards()[i].Index);
                }
            }

            // Renders at once into the target set above; the flags then mark the table texture as
            // filled and due for an update.
            Instance.RenderCamera.Render();
            pokerGame.TableAce.UpdateCardsRender = true;
            pokerGame.TableAce.TextureIsEmpty = false;
        });
    }
}
