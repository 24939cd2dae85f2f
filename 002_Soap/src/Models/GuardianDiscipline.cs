/*
 * Identifies a discipline by id and name, with equality and hashing based on both.
 */
namespace Soap.Models
{
    public class GuardianDiscipline : IEquatable<GuardianDiscipline>
    {
        public int DisciplineId { get; set; }
        public string DisciplineName { get; set; }

        public GuardianDiscipline(int disciplineId, string disciplineName)
        {
            this.DisciplineId = disciplineId;
            // Rejecting a null name at construction is what lets GetHashCode call
            // DisciplineName.GetHashCode directly.
            this.DisciplineName = disciplineName ?? throw new ArgumentNullException("disciplineName");
        }

        public bool Equals(GuardianDiscipline other)
        {
            return other != null && this.DisciplineId == other.DisciplineId && this.DisciplineName == other.DisciplineName;
        }

        public override int GetHashCode()
        {
            // XOR of the two field hashes keeps equal disciplines hashing alike, matching Equals.
            return this.DisciplineId.GetHashCode() ^ this.DisciplineName.GetHashCode();
        }
    }
}
