/*
 * User profile enums for the Fyber ad plugin, covering ethnicity, connection type, gender,
 * education, marital status and sexual orientation.
 */
using UnityEngine;

namespace FyberPlugin
{
    public enum UserEthnicity
    {
        asian,
        black,
        hispanic,
        indian,
        middle_eastern,
        native_american,
        pacific_islander,
        white,
        other

    }

    public enum UserConnection
    {
        wifi,
        three_g
    }

    public enum UserGender {
        male,
        female,
        other
    }

    public enum UserEducation
    {
        /// <summary>
        /// other is the first member, so it has the value 0 and is the default value for
        /// UserEducation.
        /// </summary>
        other,
        none,
        high_school,
        in_college,
        some_college,
        associates,
        bachelors,
        masters,
        doctorate
    }

    public enum UserMaritalStatus
    {
        single,
        relationship,
        married,
        divorced,
        engaged
    }

    public enum UserSexualOrientation
    {
        straight,
        bisexual,
        gay,
        unknown
    }

}
