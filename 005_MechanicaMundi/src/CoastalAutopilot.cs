/*
 * Sails along a coast one neighbouring cell at a time. Each step collects the fleet's coastal
 * neighbours except the cell left last, keeping only uncharted ones when started that way. With no
 * candidate the coastal run ends, and with one the pilot heads there. With several, the autopilot
 * is paused and the fleet is asked to choose, after which NextCoastalSelected resumes.
 */
using System.Numerics;
using HexTerra;
using Utils;

namespace MechanicaMundi;

public class CoastalAutopilot(AutoPilot autoPilot, APilot aPilot, Mundi mundi) : IAutoPilot
{
    private readonly AutoPilot AutoPilot = autoPilot;
    private readonly APilot Pilot = aPilot;
    private readonly Terra Terra = mundi.Terra;
    private readonly Fleet Fleet = aPilot.Fleet;

    private VecInt2 prevCoastal = VecInt2.None;
    private bool onlyIncognitaCoastal = false;

    private VecInt2 targetCell = VecInt2.None;

    public void Activate(bool incognita = false)
    {
        onlyIncognitaCoastal = incognita;
        prevCoastal = Fleet.Coor;

        Fleet.SetSails(Sails.ReefSails);
        TryNextCoastal();
    }

    public void TargetPointReached() => TryNextCoastal();

    private void TryNextCoastal()
    {
        List<VecInt2> c = [];

        foreach (VecInt2 neib in Fleet.Neibs)
        {
            if (Terra.Region(neib) == Regions.Coastal && neib != prevCoastal)
            {
                if (onlyIncognitaCoastal)
                {
                    if (!Fleet.Navigator.IsCognita(neib))
                        c.Add(neib);
                }
                else
                    c.Add(neib);
            }
        }

        // Set after the scan so the next step excludes the cell the fleet is in now, which keeps
        // it from turning back.
        prevCoastal = Fleet.Coor;
        if (c.Count == 0)
        {
            targetCell = VecInt2.None;
            Fleet.CoastalSailingFinished();
        }
        else if (c.Count == 1)
        {
            targetCell = c[0];
            Pilot.MoveToTargetCell(c[0]);
        }
        else
        {
            targetCell = VecInt2.None;
            Pilot.ActivateAutopilot(false);
            Fleet.SelectNextCoastal(c);
        }
    }

    public void NextCoastalSelected(VecInt2 target)
    {
        targetCell = target;
        Pilot.MoveToTargetCell(target);
    }

    public VecInt2 GetTargetCell() => targetCell;

    /// <summary>
    /// Predicts the cell after the current target by the same rule but without the uncharted
    /// filter, returning it only when it is the single candidate and None otherwise.
    /// </summary>
    public VecInt2 GetNextTargetCell()
    {
        List<VecInt2> c = [];
        foreach (VecInt2 neib in Terra.GetNeighbours(targetCell))
        {
            if (Terra.Region(neib) == Regions.Coastal && neib != prevCoastal)
                c.Add(neib);
        }

        if (c.Count == 1)
            return c[0];

        return VecInt2.None;
    }

}
