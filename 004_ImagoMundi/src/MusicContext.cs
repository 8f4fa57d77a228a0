/*
 * Music context enumeration, with None as its only declared value.
 */
using HexTerra;
public enum MusicContext
{
    None,
}
