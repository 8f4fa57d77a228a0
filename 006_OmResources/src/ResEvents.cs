/*
 * Preloads one texture for each game event type and each notice type into two static dictionaries,
 * which the Try getters read. LoadResources must run once, before any lookup.
 */
using Godot;
using GodotUtils;
using MechanicaMundi;
using System;
using System.Collections.Generic;

namespace OmResources;
public static class ResEvents
{
    private static readonly Dictionary<GameEventTypes, Texture2D> _evTextures = [];
    private static readonly Dictionary<NoticeTypes, Texture2D> _noticeTextures = [];

    public static void LoadResources()
    {
        foreach (GameEventTypes type in Enum.GetValues<GameEventTypes>())
        {
            // Event images are read from Events/<EventType>/event_image.png, while notice images
            // are read as <NoticeType>.png directly in the same Events folder.
            var path = System.IO.Path.Combine(GPaths.Events, type.ToString(), "event_image.png");
            var texture = LoadUtils.LoadTexture(path);
            // Add throws on a repeated key, so a second LoadResources call fails.
            _evTextures.Add(type, texture);
        }

        foreach (NoticeTypes type in Enum.GetValues<NoticeTypes>())
        {
            var path = System.IO.Path.Combine(GPaths.Events, type + ".png");
            var texture = LoadUtils.LoadTexture(path);
            _noticeTextures.Add(type, texture);
        }
    }

    public static bool TryGetEventTexture(GameEventTypes ev, out Texture2D texture)
    {
        return _evTextures.TryGetValue(ev, out texture);
    }

    public static bool TryGetNoticeTexture(NoticeTypes notice, out Texture2D texture)
    {
        return _noticeTextures.TryGetValue(notice, out texture);
    }

}
