// Stand-in for the FMSFU networking library (not FMSFU): only its namespace, which the audio scripts import
// and use nothing of; the remote-desktop part (issue 5) fills it with the network server.
namespace FMSFU { }
