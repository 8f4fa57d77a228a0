using Godot;
using System;
using System.Collections.Generic;
using MechanicaMundi;
using Utils;


namespace ImagoMundi
{
    public class Skipper
    {
        private readonly AShip3D _ship3D;
        private readonly Fleet _fleet;

        /// <summary>
        /// True while a set or lower animation runs; further state changes are held in
        /// deferredSailState until it ends.
        /// </summary>
        public bool flg_makingSails = false;
        private Sails deferredSailState;
        private bool take_off_sails;
        private const float TimeForSailAnim = 1.0f;
        private float t_sail_anims = 0f;
        private List<ShaderMaterial> AnimSails = [];

        /// <summary>
        /// Starts at Anchor, so the first fleet state other than Anchor triggers an animation.
        /// </summary>
        private Sails sails = Sails.Anchor;
        public Skipper(AShip3D ship, Fleet fleet)
        {
            _ship3D = ship;
            _fleet = fleet;
        }

        public void SetSails()
        {
            // Only an update when there's a change
            if (sails == _fleet.Sails)
                return;

            UpdateSailState(_fleet.Sails);
        }

        /// <summary>
        /// None in deferredSailState means nothing is held, so None is never replayed as a deferred
        /// target.
        /// </summary>
        private void UpdateSailState(Sails state)
        {
            if (state == sails)
                return;

            // If already making sails, defer the sail update until after our sail anims are finished
            if (flg_makingSails)
            {
                deferredSailState = state;
                return;
            }

            // Setting sails
            if (
                sails == Sails.Anchor || sails == Sails.Drift
            )
            {
                if (state == Sails.ReefSails)
                    SetSails(_ship3D.noReefSailMats);
                if (state == Sails.FullSails)
                    SetSails(_ship3D.allSailMats);

            }
            //Only have the reef set sails
            if (sails == Sails.ReefSails)
            {
                if (state == Sails.Anchor || state == Sails.Drift)
                    LowerSails(_ship3D.noReefSailMats);
                if (state == Sails.FullSails)
                    SetSails(_ship3D.reefSailMats);
            }
            if (sails == Sails.FullSails)
            {
                if (state == Sails.Anchor || state == Sails.Drift)
                    LowerSails(_ship3D.allSailMats);
                if (state == Sails.ReefSails)
                    LowerSails(_ship3D.reefSailMats);
            }
            // The flag is set even when no branch picked materials, such as Anchor to Drift;
            // AnimSails then keeps its last list and the timer still runs once.
            sails = state;
            flg_makingSails = true;
            deferredSailState = Sails.None;
        }

        public void AnimateSails(float delta)
        {
            if (!flg_makingSails)
                return;
            t_sail_anims += delta;
            foreach (var sail in AnimSails)
            {
                sail.SetShaderParameter("takeoff_portion", t_sail_anims / TimeForSailAnim); // Parameter name must match the shader's uniform
            }
            // takeoff_portion rises from 0 to just over 1, for example 1.016 with 60 steps of
            // about 0.0167 s, before the animation ends.
            if (t_sail_anims > TimeForSailAnim)
                SailAnimsFinished();
        }

        private void SetSails(List<ShaderMaterial> sails)
        {
            AnimSails = sails;
            foreach (var sail in AnimSails)
            {
                sail.SetShaderParameter("texture_albedo", _ship3D.SailTex);
                sail.SetShaderParameter("set_sail", true); // Parameter name must match the shader's uniform
                sail.SetShaderParameter("reef_sail", false); // Parameter name must match the shader's uniform
            }
            take_off_sails = false;
        }

        private void LowerSails(List<ShaderMaterial> sails)
        {
            AnimSails = sails;
            foreach (var sail in AnimSails)
            {
                sail.SetShaderParameter("reef_sail", false); // Parameter name must match the shader's uniform
                sail.SetShaderParameter("lower_sail", true); // Parameter name must match the shader's uniform
            }
            take_off_sails = true;
        }

        private void SailAnimsFinished()
        {
            foreach (var sail in AnimSails)
            {
                sail.SetShaderParameter("set_sail", false); // Parameter name must match the shader's uniform
                sail.SetShaderParameter("lower_sail", false); // Parameter name must match the shader's uniform
                // After lowering, reef_sail stays true so the lowered sails remain hidden; after
                // setting it is reset to false.
                sail.SetShaderParameter("reef_sail", take_off_sails); // Parameter name must match the shader's uniform
                sail.SetShaderParameter("takeoff_portion", 0); // Parameter name must match the shader's uniform
            }


            flg_makingSails = false;
            t_sail_anims = 0f;
            if (deferredSailState != Sails.None)
            {
                // A deferred change is applied only after the flag is cleared; otherwise it would
                // be deferred again.
                UpdateSailState(deferredSailState);
            }
        }

        public void UpdateFlagsAndRheas(Wind wind)
        {
            // Square root flattens strong winds, so force 4 gives 0.7 × 2 = 1.4.
            float wind_force = 0.7f * (float)Math.Sqrt(wind.Force);
            // Flags

            float lateen_angle_y;
            float lateen_wind_force;
            float wind_v_course_angle = Compass.GetDeltaAngle(wind.Course, _fleet.Course);

            foreach (var pennon in _ship3D.Pennons)
            { pennon.RotationDegrees = new Vector3(0, wind_v_course_angle, 0); }


            foreach (var flag in _ship3D.Flags)
            { flag.RotationDegrees = new Vector3(0, wind_v_course_angle, 0); }


            // Looks at the fleet's course and wind direction
            // If a ship is facing the wind, their sail will point along the ship's course
            // If the wind hits right or left, those sails (*generally) get force in their direction
            // Ships roughly have a positive 120 and negative 120 degree sail range play


            float sail_angle_y = wind_v_course_angle / 2f;
            const float max_sail_angle = 60f;
            if (sail_angle_y < -max_sail_angle) sail_angle_y = -max_sail_angle;
            if (sail_angle_y > max_sail_angle) sail_angle_y = max_sail_angle;

            foreach (var sail in _ship3D.Sails)
            { sail.RotationDegrees = new Vector3(0, sail_angle_y, 0); }

            // For lateens, their play is -120 to 0 only, plus only -60 to 60 of effectiveness
            lateen_angle_y = wind_v_course_angle / 3f - max_sail_angle;
            lateen_wind_force = -wind_force * (120 - wind_v_course_angle) / 120;

            if (wind_v_course_angle > 120)
            {
                lateen_angle_y = (wind_v_course_angle - 120) / 2f;
                lateen_wind_force = -wind_force / 3f;
            }
            if (wind_v_course_angle < -120)
            {
                lateen_angle_y = (wind_v_course_angle + 120) / 2f;
                lateen_wind_force = wind_force / 3f;
            }
            // From -120 to 0 the lateen mirrors to the positive side, so -60 gives 40 degrees and
            // force 0.5 × wind_force.
            if (-120 < wind_v_course_angle && wind_v_course_angle <= 0)
            {
                lateen_angle_y = wind_v_course_angle / 3 + max_sail_angle;
                lateen_wind_force = wind_force * (120 + wind_v_course_angle) / 120;
            }

            foreach (var lateen in _ship3D.Lateens)
            { lateen.RotationDegrees = new Vector3(0, lateen_angle_y, 0); }

            foreach (ShaderMaterial mat in _ship3D.allSailMats)
                mat.SetShaderParameter("wind_force", wind_force);
            foreach (ShaderMaterial mat in _ship3D.lateenMats)
                mat.SetShaderParameter("wind_force", lateen_wind_force);
        }
    }
}
