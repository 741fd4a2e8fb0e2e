/*
 * Carries a mesh-repair check reply as plain get/set properties with no logic of its own, and is
 * marked serializable; counts such as VerticesCount and VerticesCount_Fixed are kept as two
 * separate values rather than derived from each other.
 */
using System;

namespace FCore.falgoritms.meshrepair
{
    [Serializable()]
    public sealed class CheckResponse
    {
        public string Status {
            get; set; }
        public string Message {
            get; set; }
        public string Error {
            get; set; }
        public RepairStatus JobStatus {
            get; set; }
        public double Process {
            get; set; }
        public int TimeFix {
            get; set; }
        public int queueCount {
            get; set; }
        public bool Fixed {
            get; set; }
        public int VerticesCount {
            get; set; }
        public int VerticesCount_Fixed {
            get; set; }
        public int FaceCount {
            get; set; }
        public int FaceCount_Fixed {
            get; set; }
    }
}
