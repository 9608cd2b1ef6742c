/*
 * Shapes for variant values, tariff zones, violations and vector diagrams with their indicators
 * and per-phase values. Lower-case property names keep the wire spelling, so Json.NET maps them
 * without attributes.
 */
using System;

namespace ApiClasses.Piramida
{
    /// <summary>
    /// Each as* field is nullable or a reference, and nothing here stops more than one of them
    /// being set, so a reader must pick an order in which to check them.
    /// </summary>
    public class VariantValue
    {
        public bool? asBoolean { get; set; }
        public DateTime? asDateTime { get; set; }
        public float? asFloat { get; set; }
        public int? asInt { get; set; }
        public string asString { get; set; }
        public InstanceLink asInstanceLink { get; set; }
    }
    public class TariffZone
    {
        public int id { get; set; }
        public string caption { get; set; }
    }
    /// <summary>
    /// Has no members of its own; everything comes from ConsumerEvent.
    /// </summary>
    public class Violation : ConsumerEvent
    {
    }
    public class VectorDiagram
    {
        public string valuesDt { get; set; }
        /// <summary>
        /// Base64 images.
        /// </summary>
        public string commonDiagram { get; set; }
        public string phaseDiagram { get; set; }
        public VectorDiagramIndicator[] indicators { get; set; }
        /// <summary>
        /// Both arrays have the same element shape; each element names its indicator by id.
        /// </summary>
        public VectorDiagramValue[] valuesTransformed { get; set; }
        public VectorDiagramValue[] valuesNoneTransformed { get; set; }
    }
    public class VectorDiagramIndicator
    {
        public int id { get; set; }
        public string caption { get; set; }
        public string measureUnit { get; set; }
        public bool? scaleable { get; set; }
        public int orderPosition { get; set; }
    }
    public class VectorDiagramValue
    {
        /// <summary>
        /// Holds the id of a VectorDiagramIndicator, not an index into the indicators array, so
        /// match it on VectorDiagramIndicator.id.
        /// </summary>
        public int indicator { get; set; }
        /// <summary>
        /// Phase A, B or C; null for the sum of the phases.
        /// </summary>
        public int? phaseInt { get; set; }
        public float? valueFloat { get; set; }
    }
    public class VectorDiagramValues
    {
        public VectorDiagramPhaseInstantValues phaseInstantValues1 { get; set; }
        public VectorDiagramPhaseInstantValues phaseInstantValues2 { get; set; }
        public VectorDiagramPhaseInstantValues phaseInstantValues3 { get; set; }
    }
    public class VectorDiagramPhaseInstantValues
    {
    }
}
