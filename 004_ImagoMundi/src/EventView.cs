/*
 * Builds the text and picture for the event the player is currently facing. Each subclass
 * constructor sets the event type, checks that the given AGameEvent has the matching concrete
 * type, fills Info with BBCode from BBCodeBuilder, takes a texture from ResEvents and copies the
 * event's available options. If the event has the wrong type, the view keeps an empty Info, no
 * image and an empty option list. The native-port view picks its text by settlement name, with two
 * named settlements and a general fallback.
 */
using MechanicaMundi;
using Godot;
using System.Collections.Generic;
using OmResources;
using Utils;

namespace ImagoMundi;

/// <summary>
/// Данные для представления события, наблюдаемого в данный момент.
/// Хранит связь <see cref="GameEventTypes"/> -- <see cref="Texture2D"/>.
/// </summary>
public abstract class AEventView
{
    public string Info { get; protected set; } = string.Empty;
    public string Description { get; protected set; } = string.Empty;
    public List<AEventOption> AvailableOptions { get; protected set; } = new();

    /// <summary>
    /// Called from subclass constructors only after the concrete event is stored, because
    /// implementations read it.
    /// </summary>
    protected abstract void CreateEventView();

    protected AEventView()
    {
        
    }

    public GameEventTypes GameEventType { get; protected set; }
    public Texture2D EventImage { get; protected set; }
}

public class EvLandingPlaceView : AEventView
{
    private readonly EventPnl EventPnl;
    private readonly EvLandingPlace evPort;

    public EvLandingPlaceView(EventPnl eventPnl, AGameEvent ev)
    {
        EventPnl = eventPnl;
        GameEventType = GameEventTypes.LandingPlace;

        // Only a matching event fills the view; otherwise Info stays empty and EventImage stays
        // unset.
        if (ev is EvLandingPlace port)
        {
            evPort = port;
            // Must come after evPort is assigned, since CreateEventView reads the land name from
            // it.
            CreateEventView();
            AvailableOptions = ev.AvailableOptions;
        }
    }
    protected override void CreateEventView()
    {
        // If no texture is registered for this type, EventImage keeps its previous value.
        if (OmResources.ResEvents.TryGetEventTexture(GameEventTypes.LandingPlace, out Texture2D? res))
        {
            EventImage = res;
        }

        Info += BBCodeBuilder.AddTitle(evPort.Land.LandName);
        Info += BBCodeBuilder.AddParagraph($"\tКорабль пристал к берегу. Здесь можно будет пополнить запасы еды и позволить команде отдохнуть.\n( Отключено в демо-версии игры )", 16, true, true);
    }
}

public class EvNativePortView : AEventView
{
    private readonly EventPnl EventPnl;
    private readonly EvNativePort evPort;

    public EvNativePortView(EventPnl eventPnl, AGameEvent ev)
    {
        EventPnl = eventPnl;
        GameEventType = GameEventTypes.NativePort;

        if (ev is EvNativePort port)
        {
            evPort = port;
            CreateEventView();
            AvailableOptions = ev.AvailableOptions;
        }
    }
    protected override void CreateEventView()
    {
        if (OmResources.ResEvents.TryGetEventTexture(GameEventTypes.NativePort, out Texture2D? res))
        {
            EventImage = res;
        }

        // Cleared first so every branch below builds its text from empty.
        Info = "";
        if (evPort.Port.SettlName == "Санто-Доминго")
        {
            Info += BBCodeBuilder.AddTitle(evPort.Port.SettlName);

            // Replaces the NativePort image chosen above with the Settlement texture, when one
            // exists.
            if (OmResources.ResEvents.TryGetEventTexture(GameEventTypes.Settlement, out Texture2D? res2))
            {
                EventImage = res2;
            }

            Info += BBCodeBuilder.AddParagraph($" [i]\u201C... крысы стоили по пол дуката, но их никто не продавал,так как их уже не было...\u201D[/i]", 16, true, false);
            Info += BBCodeBuilder.AddParagraph($" Пигафетта, [i]\u201CПлавание Магеллана\u201D[/i]", 16, true, false);
            Info += BBCodeBuilder.AddParagraph($"", 16, true, true);
            Info += BBCodeBuilder.AddParagraph($" \u2714 Контракт [b][i]\u201CДоставка продовольствия\u201D[/i][/b] выполнен", 16, true, false);
        }
        else if (evPort.Port.SettlName == "Маргарита")
        {
            Info += BBCodeBuilder.AddTitle(evPort.Port.SettlName);
            Info += BBCodeBuilder.AddParagraph("\tЖители острова говорят, ", 16, true, true);
            Info += BBCodeBuilder.AddParagraph($"что испанцы были здесь не более месяца назад и забрали практически весь жемчуг, который был у них. Впрочем, даже остатки, которые мы у них выменяли, вполне окупят экспедицию.", 16, false, true);
        }

        else
        {
            // The fallback titles the view with the nation name instead of the settlement name.
            Info += BBCodeBuilder.AddTitle(evPort.Port.NationName);
            Info += BBCodeBuilder.AddParagraph($"Жители острова говорят:\n...\n( отключено в демо-версии игры )", 16, true, true);
        }
    }
}
