using Utils;

namespace MechanicaMundi
{
    /// <summary>
    /// Сила и Тип ветра
    /// Вести расчеты на основании силы ветра. Тип нужен для работы определённых событий.
    /// </summary>
    public class Wind
    {
        /// <summary>
        /// Данные.
        /// Нужны для сохранения/загрузки, обновления (от случайных событий).
        /// </summary>
        private readonly WindData _windData;
        /// <summary>
        /// Основное направление ветра.
        /// </summary>
        public readonly float SteadyCourse;
        /// <summary>
        /// Основной тип ветра.
        /// </summary>
        public readonly WindTypes SteadyWindType;

        public WindData GetData() => _windData;
        /// <summary>
        /// Тип ветра.
        /// </summary>
        public WindTypes WindType { get; private set; }
        /// <summary>
        /// Направление ветра.
        /// </summary>
        public float Course { get; set; } = 0f;
        /// <summary>
        /// Сила ветра.
        /// </summary>
        public float Force { get; private set; } = 10f;

        /// <summary>
        /// Создание ветра с заданными данными.
        /// </summary>
        /// <param name="data">данные</param>
        public Wind(WindData data)
        {
            _windData = data;
            SteadyCourse = data.Course;
            SteadyWindType = data.WindType;
            WindType = data.WindType;
            // Force is derived from WindType, so WindType must already be set from the data;
            // moving this above the WindType assignment would read the enum default, Calm, and
            // give 2.5.
            Force = AdjustForce();
            // Course starts equal to SteadyCourse but is settable, so it can drift from the stored
            // reading while SteadyCourse keeps the original.
            Course = data.Course;
        }
        /// <summary>
        /// Создание ветра из направления и силы.
        /// </summary>
        /// <param name="course">направление</param>
        /// <param name="force">сила</param>
        public Wind(float course, float force)
        {
            SteadyCourse = course;
            // SteadyWindType comes from the unclamped force, while WindType comes from the clamped
            // one; a negative force gives Calm either way.
            SteadyWindType = AdjustWindType(force);
            _windData = new WindData
            {
                Course = course,
                WindType = SteadyWindType
            };

            Course = course;
            // SetForce also sets WindType, so WindType is never assigned separately in this
            // constructor.
            SetForce(force);
        }

        /// <summary>
        /// Установить силу ветра.
        /// </summary>
        public void SetForce(float force)
        {
            // Negative forces are clamped to zero, so Force is never below 0 after this call.
            if (force < 0)
                Force = 0;
            else
                Force = force;

            // WindType always follows the clamped Force, so the two cannot disagree after
            // SetForce.
            WindType = AdjustWindType(Force);
        }
        /// <summary>
        /// Получения типа ветра на основании силы.
        /// </summary>
        public static WindTypes AdjustWindType(float force)
        {
            // Bounds are inclusive at the top: 5 is Calm, 15 is Breeze, 25 is Fresh, 35 is Strong,
            // and anything above 35, such as 35.1, is Storm.
            if (force <= 5)
                return WindTypes.Calm;
            else if (force <= 15)
                return WindTypes.Breeze;
            else if (force <= 25)
                return WindTypes.Fresh;
            else if (force <= 35)
                return WindTypes.Strong;
            else
                return WindTypes.Storm;
        }
        /// <summary>
        /// Типичная сила ветра для типа ветра.
        /// </summary>
        public float AdjustForce()
        {
            float forceValue;
            // Each value sits inside its own band from AdjustWindType, so a round trip keeps the
            // type: Breeze gives 10, and 10 maps back to Breeze.
            switch (WindType)
            {
                case WindTypes.Calm:
                    forceValue = 2.5f;
                    break;
                case WindTypes.Breeze:
                    forceValue = 10;
                    break;
                case WindTypes.Fresh:
                    forceValue = 20f;
                    break;
                case WindTypes.Strong:
                    forceValue = 30;
                    break;
                // Storm and any unlisted value fall here, so 37.5 is just above the Strong limit
                // of 35.
                default:
                    forceValue = 37.5f;
                    break;
            }
            return forceValue;
        }
    }
}
