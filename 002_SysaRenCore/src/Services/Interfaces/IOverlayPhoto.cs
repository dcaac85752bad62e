/*
 * Contract exposing a factory delegate that returns an overlay as a plain object.
 */
using System;
using Xamarin.Forms;

namespace SysaRen.Core.Services.Interfaces
{
    public interface IOverlayPhoto
    {
        Func<object> Overlay { get; }
    }
}
